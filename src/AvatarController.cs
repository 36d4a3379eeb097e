/*
 * Drives the player avatar. Each frame it sets the avatar light from height, updates the depth and
 * torch readout, and ends the intro once the avatar drops below 20. It also applies
 * camera-relative movement forces with braking and a speed cap, and throws torches.
 * CheckIfGrounded writes isGrounded, TorchBox adds to torchCount and calls PlayBoxSound, and
 * CameraManager.torchCounter must be found before the first Update. The coroutines fade the title
 * and tutorial texts, widen the field of view and end the throw cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (Rigidbody))]
public class AvatarController : MonoBehaviour {
	/// <summary>
	/// Spawn point for a thrown torch: a copy of throwableLight is made inactive, then switched on.
	/// </summary>
	public GameObject triggerZone;
	public GameObject throwableLight;
	private GameObject avatarLight;

	/// <summary>
	/// Written by CheckIfGrounded from its trigger count. It controls gravity, braking, the speed
	/// cap and how strongly input pushes.
	/// </summary>
	public bool isGrounded;
	/// <summary>
	/// Decremented per throw here, and raised by 10 by TorchBox; throwing stops at zero.
	/// </summary>
	public int torchCount;
	/// <summary>
	/// Throw cooldown flag, cleared by ReloadTorches 0.75 s after each throw.
	/// </summary>
	private bool reloadingTorches = false;

	public GameObject tutoText;
	public GameObject titleText;
	public GameObject loopMusic;

	/// <summary>
	/// Index of the torch clip played last; -1 means none yet, so any clip may be chosen first.
	/// </summary>
	private int lastClip = -1;
	public AudioClip[] TorchClips;
	private AudioSource[] TorchSources;
	private AudioSource boxSource;
	public AudioClip boxClip;
	private AudioSource stepSource;
	public AudioClip stepClip;

	private int maxDepth;

	void Start() {
		StartCoroutine (KillTitle ());
		avatarLight = GameObject.Find ("AvatarLight");
		Screen.lockCursor = true;

		// One AudioSource per clip, so several throw sounds can overlap and each one's isPlaying
		// can be checked.
		TorchSources = new AudioSource[TorchClips.Length];
		for (int i=0; i<TorchSources.Length; i++) {
			TorchSources[i] = gameObject.AddComponent<AudioSource>();
			TorchSources[i].clip = TorchClips[i];
			TorchSources[i].playOnAwake = false;
		}

		boxSource = gameObject.AddComponent<AudioSource>();
		boxSource.clip = boxClip;
		boxSource.playOnAwake = false;

		stepSource = gameObject.AddComponent<AudioSource>();
		stepSource.clip = stepClip;
		// Footstep loop stays silent (volume 0) until Update scales it by force and speed; play
		// starts when the intro ends.
		stepSource.loop = true;
		stepSource.volume = 0;
		stepSource.playOnAwake = false;
	}

	float moveForceMultiplier = 100f, throwForceAmountForward = 50f, throwForceAmountVertical = 2f; 
	/// <summary>
	/// 1.5 while the intro runs, raised to 10 once it ends; airborne speed is capped at ten times
	/// this.
	/// </summary>
	float maxSpeed = 1.5f;

	private bool introRunning = true;
	
	// Update is called once per frame
	void Update () {
		// Light fades with depth: y=8 gives (8+32)/48 = 0.83, range 66.7; y=-20 gives 0.25, range
		// 20, then intensity is floored to 0.5.
		avatarLight.light.intensity = Mathf.Clamp ((transform.position.y + 32) / 48, 0, 1);
		// Range uses the unfloored intensity, so the 0.5 floor on the next line never widens it; 3
		// is the smallest range.
		avatarLight.light.range = Mathf.Max (avatarLight.light.intensity * 80f, 3f); 
		avatarLight.light.intensity = Mathf.Max (avatarLight.light.intensity, 0.5f);

		if (introRunning) {
			CameraManager.torchCounter.guiText.text = string.Empty;
		} else {
			// Recomputed from the current height each frame, so at y=6 the readout shows "-260m.".
			maxDepth = Mathf.RoundToInt(266f - transform.position.y);
			CameraManager.torchCounter.guiText.text = "Depth : -" + maxDepth.ToString() + "m.\n" +
				" Torches : " + torchCount.ToString() + "  - Space or left click to throw";
		}

		if (introRunning) {
			// Dropping below 20 ends the intro once: footsteps and music start, the tutorial
			// appears, and mouse look is loosened. Speed rises to 10 and the field of view eases
			// to 65.
			if (transform.position.y < 20f) {
				stepSource.Play();
				loopMusic.audio.Play();
				introRunning = false;
				tutoText.SetActive (true);
				StartCoroutine (KillTuto ());
				Camera.main.GetComponent<MouseLook>().minimumY = -60f;
				GetComponent<MouseLook>().minimumX = -360f;
				GetComponent<MouseLook>().maximumX = -360f;
				GetComponent<MouseLook>().sensitivityX = 2f;
				maxSpeed = 10;
				StartCoroutine (FOVTo65 ());
			}
		}

		// Gravity is off only while grounded at or below 20, so the avatar clings to walls and
		// ceilings to climb; above 20 it always falls.
		rigidbody.useGravity = !isGrounded || transform.position.y > 20;

		Vector3 moveForce  = 
			(Camera.mainCamera.transform.forward*Input.GetAxis("Vertical") + 
			 Camera.mainCamera.transform.right*Input.GetAxis("Horizontal")
			)*moveForceMultiplier;
		
		// Add velocity depending on wasd direction
		if (isGrounded) {
			// With no forward input (or backward input) while still moving forward, speed is cut
			// by 10 units/s per second along the camera's forward axis. The next three checks do
			// the same for backward, right and left drift.
			if(Input.GetAxis("Vertical") <= 0 && Vector3.Dot(rigidbody.velocity,Camera.mainCamera.transform.forward) > 0) {
				rigidbody.velocity -= Camera.mainCamera.transform.forward*Time.deltaTime*10;

			}
			if(Input.GetAxis("Vertical") >= 0 && Vector3.Dot(rigidbody.velocity,-Camera.mainCamera.transform.forward) > 0) {
				rigidbody.velocity += Camera.mainCamera.transform.forward*Time.deltaTime*10;
				
			}
			if(Input.GetAxis("Horizontal") <= 0 && Vector3.Dot(rigidbody.velocity,Camera.mainCamera.transform.right) > 0) {
				rigidbody.velocity -= Camera.mainCamera.transform.right*Time.deltaTime*10;
				
			}
			if(Input.GetAxis("Horizontal") >= 0 && Vector3.Dot(rigidbody.velocity,-Camera.mainCamera.transform.right) > 0) {
				rigidbody.velocity += Camera.mainCamera.transform.right*Time.deltaTime*10;
				
			}
		}

		// Cap is 1.5 (intro) or 10 when grounded, and 15 or 100 in the air; excess speed is
		// rescaled along the same direction.
		if (rigidbody.velocity.magnitude > (isGrounded ? maxSpeed : maxSpeed*10)) {
			rigidbody.velocity = rigidbody.velocity.normalized*(isGrounded ? maxSpeed : maxSpeed*10);
		}

		// Scaling is done after the braking and cap checks and before AddForce. Grounded, vertical
		// push drops to 60%; airborne, horizontal push is 10% and vertical push is zero.
		moveForce.Scale(new Vector3(isGrounded ? 1 : 0.1f ,isGrounded ? 0.6f : 0,isGrounded ? 1 : 0.1f)); // Make falling and climbing slower, allows for more careful movements

		rigidbody.AddForce(moveForce);

		// Silent at a standstill or without input; full forward input (force 100) at speed 1.5
		// gives 15.
		stepSource.volume = moveForce.magnitude * 0.1f * rigidbody.velocity.magnitude;

		//Throwing a torch
		if ((Input.GetKeyDown (KeyCode.Space) || Input.GetMouseButtonDown(0) || Input.GetKeyDown (KeyCode.RightControl)) && !reloadingTorches && torchCount > 0) {
			// Spawned half a unit to the avatar's left so the torch starts clear of the avatar's
			// own body.
			GameObject tw = Instantiate(throwableLight,
			                            transform.position + transform.right*-0.5f,
			                            Quaternion.identity
			                            ) as GameObject;
			tw.SetActive(true);
			tw.rigidbody.AddForce(Camera.mainCamera.transform.forward*throwForceAmountForward + transform.up*throwForceAmountVertical, ForceMode.Impulse);

			reloadingTorches = true;
			StartCoroutine(ReloadTorches());

			// Draws a random clip, preferring one that differs from the last and is not playing.
			// After five draws it takes the latest draw anyway, so the loop cannot spin.
			int n = -1; int timeout = 0;
			do {
				n = Random.Range(0,TorchSources.Length);
				timeout++;
				if(timeout > 4) break;
			} while (n == lastClip || TorchSources[n].isPlaying);
			lastClip = n;
			TorchSources[n].Play();


			torchCount--;
		}
	}

	IEnumerator ReloadTorches() {
		yield return new WaitForSeconds (0.75f);
		reloadingTorches = false;
	}

	IEnumerator KillTuto() {
		yield return new WaitForSeconds (10);
		// Waits 10 s, then fades alpha from 1 to 0 over 2 s (at 1 s alpha is 0.5) and destroys the
		// text.
		float timeAtStart = Time.time;
		float delay = 2;
		while (Time.time - timeAtStart < delay) {
			float t = (Time.time - timeAtStart)/delay;
			tutoText.guiText.color = new Color (1, 1, 1, 1 - t);
			yield return null;
		}
		Destroy (tutoText);
	}

	IEnumerator KillTitle() {
		// Same fade as KillTuto, but after 20 s and over 4 s.
		yield return new WaitForSeconds (20);
		float timeAtStart = Time.time;
		float delay = 4;
		while (Time.time - timeAtStart < delay) {
			float t = (Time.time - timeAtStart)/delay;
			titleText.guiText.color = new Color (1, 1, 1, 1 - t);
			yield return null;
		}
		Destroy (titleText);
	}

	public void PlayBoxSound() {
		boxSource.Play ();
	}

	IEnumerator FOVTo65() {
		float timeAtStart = Time.time;
		float delay = 2;
		// Lerps from whatever field of view the camera had to 65 over 2 s; the last assignment
		// sets exactly 65 because the loop can end with t just below 1.
		float fov = Camera.main.fieldOfView;
		while (Time.time - timeAtStart < delay) {
			float t = (Time.time - timeAtStart)/delay;
			Camera.main.fieldOfView = Mathf.Lerp (fov, 65f, t);
			yield return null;
		}
		Camera.main.fieldOfView = 65f;
	}
}
