/*
 * A thrown torch that lights up on its first hit with anything but the avatar. On that hit it
 * flashes the screen and turns on two sub-lights. It then shrinks by 0.035 per second while both
 * light ranges drop by 6 per second, and it is destroyed once its x scale falls below 0.01.
 */
using UnityEngine;

public class ThrowableLight : MonoBehaviour {
	public Light sublight1,sublight2;
	private bool active = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (active) {
			transform.localScale -= 0.035f*Vector3.one*Time.deltaTime;
			sublight1.range -= 6*Time.deltaTime;
			sublight2.range -= 6*Time.deltaTime;
		}
		// Checked even while inactive. After activation a scale of 0.35 lasts about 10 s.
		if (transform.localScale.x < 0.01f) {
			Destroy(gameObject);
		}
	}

	void OnCollisionEnter(Collision col) {
		if (col.collider.gameObject.name != "Avatar" && !active) {
			active = true;
			CamScreen.Flash();
			sublight1.gameObject.SetActive(true);
			sublight2.gameObject.SetActive(true);
		}

	}


}
