/*
 * Gives static access to the camera, its instance and two named scene objects. AvatarController
 * and DistanceLigthed read these each frame. The vision distances set how far the tint falloff in
 * DistanceLigthed reaches.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

	public static Camera camera;
	public static float darknessMinVisionDistance = 2;
	public static float darknessMaxVisionDistance = 20f;

	public static CameraManager instance;


	/// <summary>
	/// Looked up by name in Start; torchCounter carries the GUI text that AvatarController writes.
	/// </summary>
	public static GameObject screen,torchCounter;

	// Use this for initialization
	void Start () {
		camera = GetComponent<Camera>();
		instance = this;

		screen = GameObject.Find ("Screen");
		torchCounter = GameObject.Find ("TorchCounter");
	}
}
