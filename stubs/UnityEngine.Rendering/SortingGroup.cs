// Stand-in for the engine's SortingGroup (UnityEngine.Rendering). Not the engine itself: it holds its sort order
// only; nothing is drawn.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public int sortingOrder { get; set; }
    }
}
