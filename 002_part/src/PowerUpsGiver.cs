/*
 * Decides when a normal run should hand out the boots power-up and spawns it, and zooms the camera
 * on the player when the headphone or boots are collected. At the start of each normal game, a
 * player who has the headphone but not the boots gets the boots placed at easyPosition once more
 * than gamesToGiveBoots distances are recorded. At exactly that count, the player instead gets a
 * pending median distance, which is read through CanGivePowerUp and fulfilled with GivePowerUp.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUpsGiver : MonoBehaviour
{
	[System.Serializable]
	public class Config
	{
		public CameraZoom cameraZoom;
		public string bonePath;
		public GameObject prefab;
	}

	private static PowerUpsGiver instance;
	public PlayerMesh playerMesh;
	public Transform easyPosition;
	public Config headphone;
	public Config boots;

	public int gamesToGiveHeadphone = 3;
	/// <summary>
	/// Games played that will give boots
	/// </summary>
	public int gamesToGiveBoots = 6;

	private Platform.InteractionObject type;
	/// <summary>
	/// -1 means nothing is pending; any other value is the distance at which a power-up may be
	/// given.
	/// </summary>
	private float distance = -1;

	private static PowerUpsGiver Instance
	{
		get
		{
			if (!instance)
				instance = (PowerUpsGiver)FindObjectOfType(typeof(PowerUpsGiver));

			if (!instance)
				Debug.LogError("PowerUpsGiver not loaded");

			return instance;
		}
	}

	private void Awake()
	{
		GameCycle.OnGameInit += OnGameInit;
		GameManager.OnHeadphoneCollected += OnHeadphoneCollected;
		GameManager.OnBootsCollected += OnBootsCollected;
	}

	private void OnDestroy()
	{
		GameCycle.OnGameInit -= OnGameInit;
		GameManager.OnHeadphoneCollected -= OnHeadphoneCollected;
		GameManager.OnBootsCollected -= OnBootsCollected;
	}

	private void OnGameInit(GameMode gameMode)
	{
		if (gameMode != GameMode.Normal)
			return;

		distance = -1;

		if (Profile.HeadphoneCollected && !Profile.BootsCollected)
		{
			if (Profile.LatestDistances.Count > gamesToGiveBoots)
			{
				GivePowerUpOnEasyPosition(Platform.InteractionObject.Boots);
			}
			else if (Profile.LatestDistances.Count == gamesToGiveBoots)
			{
				type = Platform.InteractionObject.Boots;
				distance = GetMedian(Profile.LatestDistances);
			}
		}
	}

	private void OnHeadphoneCollected()
	{
		headphone.cameraZoom.focus = playerMesh.GetBone(headphone.bonePath);
		headphone.cameraZoom.enabled = true;
	}

	private void OnBootsCollected()
	{
		boots.cameraZoom.focus = playerMesh.GetBone(boots.bonePath);
		boots.cameraZoom.enabled = true;
	}

	private void GivePowerUpOnEasyPosition(Platform.InteractionObject powerUpType)
	{
		type = powerUpType;
		//Position on easy position and spawn in up
		GivePowerUp(easyPosition.position);
	}

	/// <summary>
	/// Sorts the given list in place, so the caller's list order changes. An even count averages
	/// the two middle values: 4,1,3,2 sorts to 1,2,3,4 and gives (3+2)/2 = 2.5; an odd list 5,1,3
	/// gives 3.
	/// </summary>
	private float GetMedian(List<int> values)
	{
		int count = values.Count;

		values.Sort();

		int middle = Mathf.FloorToInt(count * 0.5f);

		if ((count % 2) == 0)
			return (values[middle] + values[middle - 1]) * 0.5f;
		else
			return values[middle];
	}

	//Returns always the same bool until GivePowerUp
	public static bool CanGivePowerUp(out float distance)
	{
		distance = Instance.distance;
		return (Instance.distance != -1);
	}

	//Positions the powerup on position and any time you call it
	public static void GivePowerUp(Vector3 position)
	{
		// Spawns 15 units above the given point, picks the boots prefab when type is Boots and the
		// headphone otherwise, and clears the pending distance so CanGivePowerUp turns false.
		position.y += 15;

		GameObject prefab = (Instance.type == Platform.InteractionObject.Boots ? Instance.boots : Instance.headphone).prefab;
		Spawner.Spawn(prefab, position, prefab.transform.rotation, GameManager.Storage);

		Instance.distance = -1;
	}
}
