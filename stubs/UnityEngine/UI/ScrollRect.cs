// Stand-in for Unity's UI ScrollRect (UnityEngine.UI): holds the content the rows are placed under; scrolls nothing.
namespace UnityEngine.UI
{
    public partial class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
    }
}
