/*
 * Runs a full-screen white flash. Flash sets the tint to opaque white, waits 0.01 s, then fades
 * alpha from 0.2 to 0 over 0.2 s and ends at 0. It is reached through a static instance set in
 * Start, so Flash needs that Start to have run first.
 */
using UnityEngine;
using System.Collections;

public class CamScreen : MonoBehaviour {
	/// <summary>
	/// Set in Start; Flash, called by ThrowableLight and TorchBox, goes through it.
	/// </summary>
	public static CamScreen instance;

	private float flashingTime = 0.01f;
	private float flashingDecayTime = 0.2f;


	// Use this for initialization
	void Start () {
		instance = this;
	}

	public static void Flash() {
		instance.SetColor (Color.white);
		instance.StartCoroutine (instance.Flashing ());
	}

	public void SetAlpha(float a) {
		Color c = renderer.material.GetColor ("_TintColor");
		renderer.material.SetColor ("_TintColor",new Color(c.r,c.g,c.b,a));
	}

	public void SetColor(Color c) {
		renderer.material.SetColor ("_TintColor",c);
	}

	IEnumerator Flashing() {
		yield return new WaitForSeconds (flashingTime);
		float timeAtStart = Time.time;
		float t = 0;
		while(Time.time-timeAtStart < flashingDecayTime) {
			t = (Time.time - timeAtStart)/flashingDecayTime;
			// The alpha jumps from 1 to 0.2 when the fade starts; at t=0.5 it is 0.1.
			instance.SetColor(new Color(1,1,1,0.2f-0.2f*t));
			yield return null;
		}
		SetAlpha (0);
	}

	void Update () {
	
	}
}
