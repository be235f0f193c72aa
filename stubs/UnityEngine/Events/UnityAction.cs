// Stand-in for UnityEngine.Events.UnityAction (Unity engine): the parameterless callback UI events call.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
