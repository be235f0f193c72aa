// Stand-in for Unity's UI Button (UnityEngine.UI): holds whether it can be pressed; renders nothing.
namespace UnityEngine.UI
{
    public partial class Button : MonoBehaviour
    {
        public bool interactable = true;
    }
}
