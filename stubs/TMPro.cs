// Stand-in for TextMeshPro (namespace TMPro): a text component that keeps its text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = string.Empty;

        public void SetText(string sourceText) { text = sourceText; }
    }
}
