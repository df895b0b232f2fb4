// Stand-in for TextMeshPro (TMPro): a plain holder of what the text renderer would draw.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
