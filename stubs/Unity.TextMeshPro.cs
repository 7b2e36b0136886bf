// Stand-in for TextMesh Pro (the com.unity.textmeshpro package, namespace TMPro): not the package itself; only the members this game calls, written from its callers.
// Nothing is drawn: the text is kept so the host can print what the screen shows.

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
