/*
 * Keeps a background object horizontally aligned with the player camera. It turns the camera's
 * movement along x in each frame into a scroll speed on a sibling MaterialOffset component, so the
 * texture appears to move while the object stays under the camera. The texture comes from an
 * inspector list matched to the current floor. It is picked again at start, on game init, on a
 * game-mode change, and when the transition platform's center trigger is entered.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
	public Transform    playerCamera;
	public float        offsetSpeed;
	public BackgroundByMod[] m_BackgroundByMod;

	private Vector3 lastCameraPosition;
	private MaterialOffset materialOffset;

	#region Properties
	
	private Transform _cachedTransform;
	
	private Transform cachedTransform
	{
		get
		{
			if (!_cachedTransform)
			{
				_cachedTransform = this.transform;
			}
			return _cachedTransform;
		}
	}
	#endregion
	
	#region UNITY
	
	void Start()
	{
		// Seeding the last position here makes the first frame's delta zero, not a jump measured
		// from the origin.
		lastCameraPosition = playerCamera.position;
		
		materialOffset = GetComponent<MaterialOffset>();

		TransitionPlatformPosition.OnCenterTriggerEnter += OnCenterTriggerEnter;
		GameCycle.OnGameModeChanged += OnGameModeChanged;
		GameCycle.OnGameInit += GameCycle_OnGameInit;
		ChangeBG();
	}

	void GameCycle_OnGameInit (GameMode eMode)
	{
		ChangeBG();
	}

	void OnDestroy()
	{
		TransitionPlatformPosition.OnCenterTriggerEnter -= OnCenterTriggerEnter;
		GameCycle.OnGameModeChanged -= OnGameModeChanged;
		GameCycle.OnGameInit -= GameCycle_OnGameInit;
	}
	
	void Update()
	{
		// the background is trying to follow the player
		var pos = cachedTransform.position;
		pos.x = playerCamera.position.x;
		cachedTransform.position = pos;
		
		var playerPos = playerCamera.position;
		// Example: if the camera moves from x=10 to x=10.5 in one frame with offsetSpeed 2, the
		// delta is 0.5 and the scroll speed becomes 1; a camera that does not move sets the speed
		// to 0.
		var deltaX = playerPos.x - lastCameraPosition.x;
		lastCameraPosition = playerPos;
		
		// adjusting the material position
		materialOffset.speed = deltaX * offsetSpeed;
	}
	#endregion

	#region PRIVATE
	void ChangeBG(){
		// The first entry whose floor matches wins; if no entry matches, the current texture is
		// kept.
		if (m_BackgroundByMod != null && m_BackgroundByMod.Length > 0) {
			foreach(BackgroundByMod mod in m_BackgroundByMod){
				if(mod.m_FloorMod == FloorManager.CurrentFloor){
					materialOffset.material.mainTexture = mod.m_Texture;
					break;
				}
			}
		}
	}

	void OnCenterTriggerEnter()
	{
		ChangeBG();
	}

	void OnGameModeChanged (GameMode eMode)
	{
		ChangeBG();
	}
	#endregion

	[System.Serializable]
	public struct BackgroundByMod
	{
		public Texture2D m_Texture;
		public Platform.Floor m_FloorMod;

		public string Name
		{
			get{ return m_Texture != null ? m_FloorMod.ToString() + "_" + m_Texture.ToString() : "None"; }
		}
	}
}
