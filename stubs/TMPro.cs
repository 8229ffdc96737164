// Stand-in for TextMesh Pro (TMPro): a UI text that keeps its string; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
