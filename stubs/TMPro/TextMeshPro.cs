// Stand-in for the TextMesh Pro package's text components (TMPro). Not the package itself: a text component keeps
// its text and colour gradient and reports each text it is given to the host; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    // A colour gradient preset asset (its colours are not needed here).
    public class TMP_ColorGradient : ScriptableObject
    {
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        string _text = "";

        // Setting it tells the host what the player would now read.
        public string text
        {
            get { return _text; }
            set
            {
                _text = value;
                StandIn.Engine.OnTextSet(this, value);
            }
        }

        public TMP_ColorGradient colorGradientPreset { get; set; }
    }

    // World-space text (a mesh in the scene).
    public class TextMeshPro : TMP_Text
    {
    }

    // Text on a UI canvas.
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
