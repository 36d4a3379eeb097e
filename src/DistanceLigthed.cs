/*
 * Gives an object a random colour and darkens its "_Tint" with distance from the camera. The tint
 * is updated only within 25 units (20 × 1.25), so farther objects keep their last value.
 */
using UnityEngine;

public class DistanceLigthed : MonoBehaviour {

	private Color originalColor;
	private float distanceToCam;

	void Start() {
		// The random first HSB component lies in 0–0.1; saturation and brightness are full.
		renderer.material.color = new HSBColor (Random.Range (0f, 0.1f), 1, 1).ToColor ();
		originalColor = renderer.material.color;
	}

	void Update() {
		float dist = Vector3.Distance (transform.position, CameraManager.instance.transform.position);
	
		if (dist < CameraManager.darknessMaxVisionDistance * 1.25f) {
			distanceToCam = dist;
			// At 12 units t=(12-2)/20=0.5, giving a tint of 0.05; Lerp clamps t, so from 22 units
			// on the tint stays -0.4.
			float t = (distanceToCam - CameraManager.darknessMinVisionDistance) / CameraManager.darknessMaxVisionDistance;
			renderer.material.SetFloat ("_Tint", Mathf.Lerp (0.5f, -0.4f, t));
		}
	}
}
