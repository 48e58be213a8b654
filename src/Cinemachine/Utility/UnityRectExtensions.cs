using UnityEngine;

namespace Cinemachine.Utility
{
    /// <summary>Extension methods adding functionality to Unity Rect class</summary>
    public static class UnityRectExtensions
    {
        /// <summary>Make a rectangle larger by a given delta.</summary>
        /// <param name="r">The rectangle to make larger</param>
        /// <param name="delta">How much to increase in the horizontal and vertical, centered at the rect's center</param>
        /// <returns>The inflated rectangle, centered on the original</returns>
        public static Rect Inflated(this Rect r, Vector2 delta)
        {
            // Each edge moves out by delta, so the size grows by twice delta. A 10x4 rect at (0,0)
            // with delta (1,2) becomes a 12x8 rect at (-1,-2). A negative delta shrinks it.
            return new Rect(r.xMin - delta.x, r.yMin - delta.y,
                r.width + delta.x * 2, r.height + delta.y * 2);
        }
    }
}
