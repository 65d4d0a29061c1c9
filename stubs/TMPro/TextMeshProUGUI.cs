// Stand-in for the TMPro UI text component (TMPro.TextMeshProUGUI), written from this project's calls.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
        public Color color = new Color(1f, 1f, 1f, 1f);
    }
}
