/*
 * Marks a tube where a room can attach. Start asks LevelArchitect to spawn a room at once, and
 * tubes of newly placed rooms do so again 0.5 s later through DelayedInit. Five seconds after
 * level load, any invokator still present seals its tube with a blocker and removes itself, which
 * ends growth.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TubeRoomInvokator : MonoBehaviour {

	/// <summary>
	/// Exit-only tubes are never chosen as the tube that joins a new room to an existing one.
	/// </summary>
	public bool isExitOnly;

	private GameObject blocker;



	void Start() {
		blocker = LevelArchitect.instance.blocker;
		Init ();
	}

	void Update() {
		// Only invokators not yet removed by SpawnNewRoom reach this; the blocker copies this
		// tube's position and rotation.
		if (Time.timeSinceLevelLoad > 5) {
			GameObject blockOf = Instantiate (blocker, transform.position, transform.rotation) as GameObject;
			blockOf.SetActive(true);
			Destroy (this);
		}
	}

	// On spot
	void Init() {
		LevelArchitect.SpawnNewRoom (gameObject);
	}

	public IEnumerator DelayedInit() {
		yield return new WaitForSeconds (0.5f);
		Init ();
	}
}
