// Stand-in for TextMeshPro (TMPro), which can't be had here: text with a font and colour, and a
// dropdown that behaves as the UI one.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
    }

    public class TMP_Text : Graphic
    {
        public string text = "";
        public TMP_FontAsset font;
    }

    public class TMP_Dropdown : Dropdown
    {
    }
}
