/*
 * Plays a short camera effect for a fixed time while the player stands still. Init enables the
 * component, and OnEnable swaps the main camera root for this object's camera, shows objectsRoot
 * and freezes the player. Update scrolls the background and moves the camera. Once the countdown
 * runs out the component disables itself, and OnDisable then undoes each of those changes.
 */
using UnityEngine;

public class TransformingFX : MonoBehaviour
{
	private static TransformingFX _instance;

	public GameObject mainCameraRoot;
	public GameObject objectsRoot;
	public MeshRenderer background;
	public MoveController moveController;
	public float cameraMoveSpeed;
	public Vector3 cameraToPlayerOffset;
	public float time = 3;
	public float backSpeed = 1;

	private Vector3 cameraStartPosition;
	private bool playerNear;
	private float currentTime;

	private static TransformingFX Instance
	{
		get
		{
			if (_instance == null)
				_instance = (TransformingFX)FindObjectOfType(typeof(TransformingFX));

			return _instance;
		}
	}

	private void OnEnable()
	{
		playerNear = true;
		currentTime = time;

		mainCameraRoot.SetActive(false);
		GetComponent<Camera>().enabled = true;
		objectsRoot.SetActive(true);

		moveController.enabled = false;
		moveController.GetComponent<Rigidbody>().isKinematic = true;

		// Starts from the main camera position and remembers it as the point to return to.
		transform.position = mainCameraRoot.transform.position;
		cameraStartPosition = transform.position;
	}

	private void OnDisable()
	{
		if (mainCameraRoot)
			mainCameraRoot.SetActive(true);

		if (objectsRoot)
			objectsRoot.SetActive(false);

		if (GetComponent<Camera>())
			GetComponent<Camera>().enabled = false;

		if (moveController)
		{
			moveController.GetComponent<Rigidbody>().isKinematic = false;
			moveController.enabled = true;
		}

		CancelInvoke();
	}

	private void Update()
	{
		currentTime -= Time.deltaTime;

		// scroll the background texture
		Material backgroundMaterial = background.GetComponent<Renderer>().material;
		Vector2 offset = backgroundMaterial.mainTextureOffset;
		offset.x += backSpeed * Time.deltaTime;
		// Wraps the offset so it does not grow without bound.
		offset.x %= 1;
		backgroundMaterial.mainTextureOffset = offset;

		if (playerNear)
		{
			Vector3 target = moveController.transform.position + cameraToPlayerOffset;
			// Moving a fraction of the remaining distance each frame eases the camera toward the
			// offset point beside the player.
			transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * cameraMoveSpeed);

			// With time 3, the camera follows the player for about two seconds and returns to its
			// start for the last second before the component disables itself.
			if (currentTime < 1)
				playerNear = false;
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, cameraStartPosition, Time.deltaTime * cameraMoveSpeed);
		}

		if (currentTime < 0)
			enabled = false;
	}

	public static void Init()
	{
		Instance.enabled = true;
	}
}
