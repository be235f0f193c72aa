/*
 * Exposes static open and close hooks for a social view, plus pass-throughs to the engine's social
 * platform. The Social component is found in the scene on first use and cached.
 */
using System;
using Solmevio.Trigger;
using UnityEngine;

public class Social : MonoBehaviour {
    public static Action<string> OnOpen;
    public static Action OnClose;

    // The engine's social platform, reached by this name from the global namespace.
    public static UnityEngine.SocialPlatforms.ISocialPlatform Active { get { return UnityEngine.Social.Active; } }
    public static UnityEngine.SocialPlatforms.ILocalUser localUser { get { return UnityEngine.Social.localUser; } }

    private static Social _instance;
    private static Social Instance {
        get {
            if (_instance == null) {_instance = (Social)FindObjectOfType(typeof(Social));}
            return _instance;
        }
    }
	
	//-------------------------------------------------	
	public static void Show(string callPoint){
        // Without a Social component in the scene the open request is dropped, while IsClosed
        // fires OnClose either way.
        if (Instance == null) {
            return;
        }
        if (OnOpen != null) {
            OnOpen(callPoint);
        }
    }
    public static void IsClosed() {
        if (OnClose != null) {
            OnClose();
        }
    }
}
