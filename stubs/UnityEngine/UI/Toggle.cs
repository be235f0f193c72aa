// Stand-in for UnityEngine.UI.Toggle (Unity UI): holds its on/off state.
namespace UnityEngine.UI
{
    public partial class Toggle : MonoBehaviour
    {
        public bool isOn;
    }
}
