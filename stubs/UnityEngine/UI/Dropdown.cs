// Stand-in for Unity UI's Dropdown component (UnityEngine.UI): holds the Text that shows the chosen
// option's caption; nothing is drawn.
namespace UnityEngine.UI
{
    public class Dropdown : MonoBehaviour
    {
        public Text captionText;
    }
}
