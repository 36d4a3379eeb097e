/*
 * Xunit tests that step the game's engine frame by frame and check level growth, room modifiers,
 * avatar motion and lighting, torch throwing, crate pickup, the screen flash and colour effects.
 * Each test calls Load to reset the level and rebuild the scene, moves objects or sets Input axes
 * and keys, then calls Run to advance time and inspects objects it finds by name or type. The
 * fields set by Load, the static Input state and LevelArchitect.roomCount are shared between a
 * test's steps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test loads the start's own scene on an empty level and runs frames.</summary>
public class GameTests {
	/// <summary>
	/// These are set by Load and hold only after it has been called, once per test or per loop
	/// case.
	/// </summary>
	GameObject avatar;
	AvatarController controller;
	LevelArchitect architect;

	/// <summary>
	/// Random.seed is set before BuildScene, so random draws during and after the build start from
	/// the same state in every test. roomCount is set only after the scene is built, and grow picks
	/// between a full count and zero.
	/// </summary>
	void Load(bool grow = false) {
		Engine.LoadEmptyLevel();
		Random.seed = 1;
		Program.BuildScene();
		// A full count keeps the level from growing, so the first room stays alone.
		LevelArchitect.roomCount = grow ? 0 : LevelArchitect.roomMaxCount;
		avatar = GameObject.Find("Avatar");
		controller = avatar.GetComponent<AvatarController>();
		architect = GameObject.Find("LevelArchitect").GetComponent<LevelArchitect>();
	}

	/// <summary>
	/// Runs frames until Time.time reaches its start plus seconds. The 0.001 margin keeps float
	/// rounding from adding one more frame at the end. With seconds of 0 the end is already passed,
	/// so no frame runs.
	/// </summary>
	static void Run(float seconds) {
		for (float end = Time.time + seconds - 0.001f; Time.time < end;) {
			Engine.RunFrame();
		}
	}

	/// <summary>
	/// The copy is activated so it runs even when the source object is inactive.
	/// </summary>
	static GameObject Copy(GameObject prefab, Vector3 at) {
		GameObject copy = Object.Instantiate(prefab, at, Quaternion.identity) as GameObject;
		copy.SetActive(true);
		return copy;
	}

	/// <summary>
	/// Matches on the end of the name, so "Tube" finds every object whose name ends in Tube, and
	/// "Blocker(Clone)" finds only spawned blockers.
	/// </summary>
	static Renderer[] Named(string name) => Object.FindObjectsOfType<Renderer>().Where(r => r.gameObject.name.EndsWith(name)).ToArray();

	[Fact]
	public void LevelGrowsFromOpenTubesUpToTheMaximumAndPlugsEveryOpenTube() {
		Load(true);
		GameObject baseTube = GameObject.Find("FirstRoom").transform.GetChild(0).gameObject;
		Run(0.02f);
		// Exactly one connecting tube must exist after the first frame, placed on the first room's
		// tube.
		Transform connection = Named("Connected new").Single().transform;
		Assert.True(Vector3.Distance(baseTube.transform.position, connection.position) < 0.01f);
		Assert.False(baseTube.activeSelf);
		Assert.Equal("Blocker(Clone)", baseTube.transform.GetChild(0).gameObject.name);
		// One more second lets growth run until the count reaches the maximum.
		Run(1);
		Assert.Equal(LevelArchitect.roomMaxCount, LevelArchitect.roomCount);
		Assert.Empty(Object.FindObjectsOfType<TubeRoomInvokator>());
		// Every tube must have a spawned blocker within 0.01 of its position.
		Assert.All(Named("Tube"), tube => Assert.Contains(Named("Blocker(Clone)"), plug => Vector3.Distance(plug.transform.position, tube.transform.position) < 0.01f));
	}

	[Fact]
	public void TexModifierGivesItsRoomItsMaterial() {
		Load(true);
		// With 2 rooms counted and only one modifier left in the list, the next room must get that
		// modifier's spawner material.
		LevelArchitect.roomCount = 2;
		architect.RoomModifiers = new[] { architect.RoomModifiers[2] };
		Run(0.02f);
		Assert.Same(architect.RoomModifiers[0].GetComponent<Spawner>().roomMaterial, Named("_RC2").Single().material);
	}

	[Fact]
	public void CrateLandsRaisedOnTheWallTheDiagonalRayHits() {
		Load();
		Copy(architect.RoomModifiers[0], new Vector3(2, 10, 0));
		Run(0.02f);
		Transform crate = GameObject.Find("TorchBox(Clone)").transform;
		// From (2, 10, 0) along (-1, -1, -1), the first room's wall is hit at (-3, 5, -5).
		Assert.True(Vector3.Distance(new Vector3(-3, 5.1f, -5), crate.position) < 0.001f);
		Assert.Equal(0.1f, crate.localScale.x);
	}

	[Fact]
	public void RocksSitOnTheRoomWallsWithinTheirScales() {
		Load();
		Pulverizer pulverizer = Copy(architect.RoomModifiers[1], new Vector3(0, 10, 0)).GetComponent<Pulverizer>();
		Run(0.02f);
		DistanceLigthed[] rocks = Object.FindObjectsOfType<DistanceLigthed>();
		Assert.Equal(pulverizer.instanceCount, rocks.Length);
		foreach (DistanceLigthed rock in rocks) {
			Vector3 p = rock.transform.position;
			// The largest absolute offset from (0, 10, 0) must be 5, so each rock lies on a face
			// of the cube of half size 5 about that point.
			Assert.Equal(5, Mathf.Max(Mathf.Abs(p.x), Mathf.Max(Mathf.Abs(p.y - 10), Mathf.Abs(p.z))), 3);
			Assert.InRange(rock.transform.localScale.y, pulverizer.minScale.y, pulverizer.maxScale.y);
		}
	}

	[Fact]
	public void IntroEndsBelow20WithTheDepthLineTutorialAndWiderViewThenTheTextsGoAndTheLightFollowsHeight() {
		Load();
		GUIText counter = GameObject.Find("TorchCounter").guiText;
		Light light = GameObject.Find("AvatarLight").light;
		Run(0.02f);
		Assert.Equal(("", 1f, 80f), (counter.text, light.intensity, light.range));
		avatar.transform.position = new Vector3(0, 4, 0);
		Run(0.02f);
		Assert.Equal((0.75f, 60f), (light.intensity, light.range));
		avatar.transform.position = new Vector3(0, -40, 0);
		Run(0.02f);
		Assert.Equal("Depth : -306m.\n Torches : 5  - Space or left click to throw", counter.text);
		Assert.Equal((0.5f, 3f), (light.intensity, light.range));
		Assert.True(controller.tutoText.activeSelf);
		// Times below count from the frame after the avatar was moved to -40: the wider view holds
		// by 2.12 s, the tutorial text is destroyed between 11.62 and 12.12 s, and the title text
		// between 23.82 and 24.12 s.
		Run(2.1f);
		Assert.Equal(65, Camera.main.fieldOfView);
		Run(9.5f);
		Assert.True(controller.tutoText != null);
		Run(0.5f);
		Assert.True(controller.tutoText == null);
		Run(11.7f);
		Assert.True(controller.titleText != null);
		Run(0.3f);
		Assert.True(controller.titleText == null);
	}

	[Fact]
	public void ZoneOnARoomGroundsOnlyBelow25AndGravityStopsOnlyAtOrUnder20() {
		// The room is moved so its floor sits at the given height, with the avatar 1 unit above
		// it: at 26 neither grounded nor stopped, at 22 grounded but still falling, at 10 grounded
		// with gravity off. Load runs again for each case.
		foreach ((float floor, bool grounded, bool gravity) in new[] { (26f, false, true), (22f, true, true), (10f, true, false) }) {
			Load();
			GameObject.Find("FirstRoom").transform.position = new Vector3(0, floor + 5, 0);
			avatar.transform.position = new Vector3(0, floor + 1, 0);
			Run(0.04f);
			Assert.Equal((grounded, gravity), (controller.isGrounded, avatar.rigidbody.useGravity));
		}
	}

	[Fact]
	public void KeysPushTheAvatarAndItsSpeedCapIsTenTimesHigherInTheAir() {
		Load();
		avatar.transform.position = new Vector3(0, 10, 0);
		Input.axes["Vertical"] = 1;
		Run(0.02f);
		Assert.True(avatar.rigidbody.velocity.z > 0);
		Input.axes.Clear();
		// isGrounded is forced before each frame. A velocity of 1000 along z must be cut to 10 on
		// the ground and to 100 in the air.
		foreach ((bool grounded, float cap) in new[] { (true, 10f), (false, 100f) }) {
			controller.isGrounded = grounded;
			avatar.rigidbody.velocity = new Vector3(0, 0, 1000);
			Run(0.02f);
			Assert.Equal(cap, avatar.rigidbody.velocity.z, 3);
		}
	}

	[Fact]
	public void EachThrowKeyTakesATorchButNotWithin075SecondsNorAtZero() {
		Load();
		controller.torchCount = 3;
		// From 3 torches: Space takes one (2), Space 0.1 s later is ignored (2), left click after
		// 0.8 s takes one (1), RightControl takes the last (0), and Space at zero leaves 0. The
		// first wait of 0 runs no frame.
		foreach ((KeyCode key, float wait, int left) in new[] { (KeyCode.Space, 0f, 2), (KeyCode.Space, 0.1f, 2), (KeyCode.Mouse0, 0.8f, 1), (KeyCode.RightControl, 0.8f, 0), (KeyCode.Space, 0.8f, 0) }) {
			Run(wait);
			Input.keysDown.Add(key);
			Run(0.02f);
			Assert.Equal(left, controller.torchCount);
		}
		// Three throws succeeded, so three thrown torches exist.
		Assert.Equal(3, Object.FindObjectsOfType<ThrowableLight>().Length);
	}

	[Fact]
	public void TorchLightsAndFlashesOnTheWallNotOnTheAvatarThenBurnsOut() {
		Load();
		avatar.transform.position = new Vector3(0, 10, 0);
		Input.keysDown.Add(KeyCode.Space);
		Run(0.02f);
		ThrowableLight torch = Object.FindObjectsOfType<ThrowableLight>().Single();
		// On the throw frame the sub light is still off. After 0.2 s both are on and the screen
		// tint's red is 1.
		Assert.False(torch.sublight1.gameObject.activeSelf);
		Run(0.2f);
		Assert.True(torch.sublight1.gameObject.activeSelf && torch.sublight2.gameObject.activeSelf);
		Assert.Equal(1, GameObject.Find("Screen").renderer.material.GetColor("_TintColor").r);
		Run(9);
		Assert.True(torch == null);
	}

	[Fact]
	public void CrateGivesTenTorchesPlaysItsSoundAndTakesOneFromTheZoneCountNeverBelowZero() {
		Load();
		CheckIfGrounded zone = GameObject.Find("TriggerZone").GetComponent<CheckIfGrounded>();
		avatar.transform.position = new Vector3(0, 6, 0);
		Run(0.02f);
		// Standing on the floor at height 6, the feet's zone counts one contact.
		Assert.Equal(1, zone.collisionCount);
		// A crate as the crate spawner leaves it, touching the avatar but not its feet's zone.
		GameObject crate = Copy(architect.RoomModifiers[0].GetComponent<Spawner>().spawnedObject, new Vector3(0, 6.5f, 0));
		crate.transform.localScale = Vector3.one * 0.1f;
		Run(0.02f);
		// The 5 starting torches plus 10 from the crate make 15.
		Assert.Equal(15, controller.torchCount);
		Assert.True(Object.FindObjectsOfType<AudioSource>().Single(s => s.clip == controller.boxClip).isPlaying);
		Assert.True(crate == null);
		Assert.Equal(0, zone.collisionCount);
		// Leaving the floor counts down once more: the count stays at zero and the avatar is in the air.
		avatar.transform.position = new Vector3(0, 8, 0);
		Run(0.02f);
		// The count was already 0, so leaving the floor keeps it at 0.
		Assert.Equal((0, false), (zone.collisionCount, controller.isGrounded));
	}

	[Fact]
	public void FlashTurnsTheScreenWhiteThenFadesFrom02To0In02Seconds() {
		Load();
		Run(0.02f);
		Material screen = GameObject.Find("Screen").renderer.material;
		CamScreen.Flash();
		// Flash sets white at once, with no frame run.
		Assert.Equal(Color.white, screen.GetColor("_TintColor"));
		Run(0.02f);
		// Alpha falls by 1 per second: 0.2 after the first frame, 0.1 after 0.1 s more, and 0 once
		// another 0.2 s have passed.
		Assert.Equal(0.2f, screen.GetColor("_TintColor").a, 3);
		Run(0.1f);
		Assert.Equal(0.1f, screen.GetColor("_TintColor").a, 3);
		Run(0.2f);
		Assert.Equal(0, screen.GetColor("_TintColor").a);
	}

	[Fact]
	public void RockIsReddishAndTintedByCameraDistanceUntilTheCutoff() {
		Load();
		Run(0.02f);
		GameObject rock = Copy(architect.RoomModifiers[1].GetComponent<Pulverizer>().pulverized, Camera.main.transform.position + new Vector3(12, 0, 0));
		Material material = rock.renderer.material;
		Run(0.02f);
		Assert.True(material.color.r == 1 && material.color.g <= 0.6f && material.color.b == 0);
		Assert.Equal(0.05f, material.GetFloat("_Tint"), 3);
		// At 30 units the tint keeps the 0.05 it got at 12 units.
		rock.transform.position = Camera.main.transform.position + new Vector3(30, 0, 0);
		Run(0.02f);
		Assert.Equal(0.05f, material.GetFloat("_Tint"), 3);
	}

	[Fact]
	public void RoomColourMovesTowardItsGoalWhichChangesEverySecond() {
		Load();
		WackyColor wacky = GameObject.Find("FirstRoom").GetComponent<WackyColor>();
		Material room = wacky.renderer.material;
		Run(0.02f);
		Color goal = wacky.goalColor, before = room.color;
		Run(0.02f);
		// After one frame both the alpha and the green channel must be nearer the goal than
		// before.
		Assert.True(Mathf.Abs(goal.a - room.color.a) < Mathf.Abs(goal.a - before.a) && Mathf.Abs(goal.g - room.color.g) < Mathf.Abs(goal.g - before.g));
		Run(1);
		Assert.NotEqual(goal, wacky.goalColor);
	}

	[Fact]
	public void MouseTurnsTheAvatarOnlyAfterTheIntroAndPitchesTheCameraWithinItsLimits() {
		Load();
		Transform eye = Camera.main.transform;
		Input.axes["Mouse X"] = 1;
		Input.axes["Mouse Y"] = 1;
		Run(1);
		// During the intro, Mouse X leaves the yaw at 0 while the camera pitches to 300 degrees,
		// that is -60.
		Assert.Equal((0f, 300), (avatar.transform.eulerAngles.y, Mathf.RoundToInt(eye.localEulerAngles.x)));
		avatar.transform.position = new Vector3(0, 10, 0);
		Input.axes["Mouse Y"] = -1;
		Run(1);
		// Moved to height 10, the avatar turns to 100 degrees in one second, and the pitch stops
		// at 60.
		Assert.Equal((100, 60), (Mathf.RoundToInt(avatar.transform.eulerAngles.y), Mathf.RoundToInt(eye.localEulerAngles.x)));
	}
}
