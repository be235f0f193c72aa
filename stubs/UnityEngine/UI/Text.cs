// Stand-in for Unity UI's Text component: holds the text; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public bool supportRichText = true;
    }
}
