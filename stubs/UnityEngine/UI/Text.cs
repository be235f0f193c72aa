// Stand-in for Unity's UI Text (UnityEngine.UI): holds the text; renders nothing.
namespace UnityEngine.UI
{
    public partial class Text : MonoBehaviour
    {
        public string text;
    }
}
