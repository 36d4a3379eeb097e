// Replaces the standard-assets MouseLook script the game uses, written from its callers.
using UnityEngine;

public class MouseLook : MonoBehaviour {
	/// <summary>
	/// Unlike the standard script, this one has no MouseXAndY mode, which is that script's default.
	/// </summary>
	public enum RotationAxes { MouseX, MouseY }
	public RotationAxes axes = RotationAxes.MouseX;
	public float sensitivityX = 15, sensitivityY = 15;
	public float minimumX = -360, maximumX = 360;
	public float minimumY = -60, maximumY = 60;
	float rotationY;

	void Update() {
		Vector3 angles = transform.localEulerAngles;
		if (axes == RotationAxes.MouseX) {
			transform.localEulerAngles = new Vector3(angles.x, angles.y + Input.GetAxis("Mouse X") * sensitivityX, angles.z);
		} else {
			rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-rotationY, angles.y, angles.z);
		}
	}
}
