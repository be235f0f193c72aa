/*
 * Switches the camera between named controller behaviours by enabling each list entry whose name
 * matches the request and disabling every other entry.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private static CameraController _instance;

    private static CameraController Instance
    {
        get
        {
            if( _instance == null )
            {
                // The scene's CameraController is found on first use and then cached, so
                // SetController can be called statically without a prior assignment.
                _instance = (CameraController) FindObjectOfType(typeof(CameraController));
            }   
            return _instance;
        }
    }

    [System.Serializable]
    public class Controller
    {
        public ControllerName name;
        public MonoBehaviour behaviour;
    }

    public Controller[] controllers;

    public enum ControllerName
    {
        Gameplay,
        Transition,
        Zoom
    }

    public static void SetController(ControllerName controllerName)
    {
        foreach (Controller controller in Instance.controllers)
        {
            controller.behaviour.enabled = (controller.name == controllerName);
        }
    }
}
