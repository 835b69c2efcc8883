// Stand-in for TextMeshPro's UI text: a component with the text that src/ writes. Nothing is drawn.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
    }
}
