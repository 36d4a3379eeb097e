/*
 * Runs the game without a window. Main resets the engine, has BuildScene create and wire every
 * object, then loops over frames, taking one line of standard input at a time through Hold and
 * keeping it for the number of frames that line names. Axes set by a line last until the next line
 * is read. Pressed keys last one frame, since RunFrame empties Input.keysDown after each frame.
 * Every 50 frames, which is each second of game time, it prints the clock and the text of each
 * active, non-empty GUIText.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The start: does the engine's part on the stand-in of stubs/. It builds the game's scene from the
/// game's classes, feeds the keys read from standard input, runs frames and prints the text on screen.
/// </summary>
public static class Program {
	/// <summary>
	/// Each word sets one axis to plus or minus one. Two words for the same axis on one line leave
	/// the later one, so "w s" gives Vertical -1.
	/// </summary>
	static readonly Dictionary<string, (string, float)> axisWords = new() {
		{ "w", ("Vertical", 1) }, { "s", ("Vertical", -1) }, { "d", ("Horizontal", 1) }, { "a", ("Horizontal", -1) },
		{ "right", ("Mouse X", 1) }, { "left", ("Mouse X", -1) }, { "up", ("Mouse Y", 1) }, { "down", ("Mouse Y", -1) }
	};
	/// <summary>
	/// Keys go into Input.keysDown, which RunFrame empties after every frame, so "20 space" presses
	/// space on only the first of its 20 frames.
	/// </summary>
	static readonly Dictionary<string, KeyCode> keyWords = new() {
		{ "space", KeyCode.Space }, { "ctrl", KeyCode.RightControl }, { "click", KeyCode.Mouse0 }
	};

	/// <summary>The argument: how many frames to run, 1500 (30 s) by default.</summary>
	static void Main(string[] args) {
		// A non-numeric argument makes int.Parse throw. 1500 frames at the stub's fixed 0.02 s
		// give 30 s.
		int frames = args.Length > 0 ? int.Parse(args[0]) : 1500;
		Engine.LoadEmptyLevel();
		BuildScene();
		// held counts down as frame counts up: "10 w" read at frame 1 gives held 10, which reaches
		// 0 at frame 11, so frames 1 to 10 move forward.
		for (int frame = 1, held = 0; frame <= frames; frame++, held--) {
			if (held <= 0) {
				// At the end of input ReadLine gives null, which Hold treats as an empty line:
				// every axis is released and one frame is held.
				held = Hold(System.Console.ReadLine());
			}
			Engine.RunFrame();
			if (frame % 50 == 0) {
				System.Console.WriteLine("[" + Time.time.ToString("0") + " s]");
				foreach (GUIText text in Object.FindObjectsOfType<GUIText>()) {
					if (text.text != "") {
						System.Console.WriteLine(text.text);
					}
				}
			}
		}
	}

	/// <summary>Holds one line's keys; returns for how many frames: its first word's number, or one.</summary>
	static int Hold(string line) {
		string[] words = (line ?? "").Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		Input.axes.Clear();
		foreach (string word in words) {
			if (axisWords.TryGetValue(word, out (string name, float value) axis)) {
				Input.axes[axis.name] = axis.value;
			} else if (keyWords.TryGetValue(word, out KeyCode key)) {
				Input.keysDown.Add(key);
			}
		}
		// The count word matches neither table, so it only sets the length. A count of 0 or less
		// still runs one frame before the next read, because held is then already at or below
		// zero.
		return words.Length > 0 && int.TryParse(words[0], out int count) ? count : 1;
	}

	/// <summary>The game's scene; prefabs are inactive objects that the scripts copy, the art blank.</summary>
	public static void BuildScene() {
		GameObject blocker = Make("Blocker", scale: 2, active: false);
		GameObject rock = Make("Rock", active: false);
		rock.AddComponent<DistanceLigthed>();
		GameObject torchBox = Make("TorchBox", active: false);
		// The crate is a child of the inactive TorchBox prefab, so it stays out of play until the
		// prefab is copied. Its trigger box is 10 units on a side.
		GameObject crate = Make("Crate", torchBox.transform);
		AddBox(crate, Vector3.one * 10, true);
		crate.AddComponent<TorchBox>();

		LevelArchitect architect = Make("LevelArchitect").AddComponent<LevelArchitect>();
		architect.blocker = blocker;
		// Tube positions are in room units, because Room scales the room by its size: (-0.5, 0.25,
		// 0) in RoomWide, which is 12 by 8 by 12, lands 6 left of and 2 above the room's centre.
		architect.Rooms = new[] {
			Room("RoomWide", Vector3.zero, new Vector3(12, 8, 12), (-0.5f, 0.25f, 0, 270, false), (0.5f, -0.25f, 0, 90, true), (0, -0.25f, 0.5f, 0, true)),
			Room("RoomLong", Vector3.zero, new Vector3(8, 10, 16), (0, 0.25f, -0.5f, 180, false), (0, -0.25f, 0.5f, 0, true), (-0.5f, -0.3f, 0, 270, true))
		};
		// Room leaves rooms active, so they are turned off here, which also hides their tubes. The
		// unit box, scaled by the room, spans the whole room.
		foreach (GameObject room in architect.Rooms) {
			room.SetActive(false);
			AddBox(room, Vector3.one, false);
		}
		architect.roomCastDistance = new[] { 3f, 3f };
		architect.materialSet = new[] { 0, 1 };
		architect.materialSet0 = new[] { Tint(0.5f, 0.45f, 0.4f) };
		architect.materialSet1 = new[] { Tint(0.3f, 0.25f, 0.2f) };
		// crates and rocks each appear twice in the list below, so its five entries share three
		// modifier objects.
		GameObject crates = Spawns("CrateSpawner", torchBox, null), rocks = Pulverizes("RockPulverizer", rock, 0.2f, 0.6f, 12);
		architect.RoomModifiers = new[] { crates, rocks, Spawns("MossTexSpawner", rock, Tint(0.3f, 0.45f, 0.3f)), crates, rocks };

		GameObject torch = Make("Torch", scale: 0.3f, active: false);
		AddBox(torch, Vector3.one, false);
		torch.AddComponent<Rigidbody>();
		ThrowableLight throwable = torch.AddComponent<ThrowableLight>();
		throwable.sublight1 = Make("Sublight", torch.transform, active: false).AddComponent<Light>();
		throwable.sublight2 = Make("Sublight", torch.transform, active: false).AddComponent<Light>();

		// The avatar starts 30 units up, above FirstRoom at height 10. It is not a prefab, so it
		// is live from the first frame.
		GameObject avatar = Make("Avatar", null, new Vector3(0, 30, 0));
		AddBox(avatar, new Vector3(1, 2, 1), false);
		AvatarController controller = avatar.AddComponent<AvatarController>();
		// With sensitivityX at 0, Mouse X never turns the body through this component.
		avatar.AddComponent<MouseLook>().sensitivityX = 0;
		GameObject zone = Make("TriggerZone", avatar.transform, new Vector3(0, -1, 0));
		AddBox(zone, new Vector3(0.8f, 0.2f, 0.8f), true);
		zone.AddComponent<CheckIfGrounded>().avatarController = controller;
		Make("AvatarLight", avatar.transform).AddComponent<Light>();
		GameObject eye = Make("Main Camera", avatar.transform, new Vector3(0, 0.8f, 0));
		eye.AddComponent<Camera>();
		eye.AddComponent<CameraManager>();
		MouseLook pitch = eye.AddComponent<MouseLook>();
		pitch.axes = MouseLook.RotationAxes.MouseY;
		// The pitch is clamped to -30..60 degrees. At 15 degrees a frame, four frames of "up"
		// reach the top.
		pitch.minimumY = -30;
		Make("Screen", eye.transform, new Vector3(0, 0, 0.5f)).AddComponent<CamScreen>();

		controller.torchCount = 5;
		controller.throwableLight = torch;
		controller.triggerZone = zone;
		controller.titleText = Text("TitleText", "TITLE");
		controller.tutoText = Text("TutoText", "Move: WASD - Look: mouse");
		// Inactive, so FindObjectsOfType skips it and Main prints nothing for it until a script
		// turns it on.
		controller.tutoText.SetActive(false);
		Text("TorchCounter", "");
		controller.loopMusic = Make("LoopMusic");
		AudioSource music = controller.loopMusic.AddComponent<AudioSource>();
		music.clip = new AudioClip { length = 60 };
		music.loop = true;
		// One clip serves all three torch sounds and the step. After Play it reads as playing for
		// 25 frames.
		AudioClip clip = new AudioClip { length = 0.5f };
		controller.TorchClips = new[] { clip, clip, clip };
		controller.stepClip = clip;
		controller.boxClip = new AudioClip { length = 1 };

		// The first room, around the avatar's fall: the level grows from its open tube.
		GameObject first = Room("FirstRoom", new Vector3(0, 10, 0), Vector3.one * 10, (0.5f, -0.3f, 0, 90, false));
		// In the stub a MeshCollider is a hollow box: while the avatar is wholly inside, no
		// contact is reported, and rays cast from inside hit its far wall.
		first.AddComponent<MeshCollider>();
		first.AddComponent<WackyColor>();
	}

	/// <summary>An object with a blank Renderer.</summary>
	static GameObject Make(string name, Transform parent = null, Vector3 position = default, float scale = 1, bool active = true) {
		// The parent is set before the local pose because the parent setter keeps the world pose,
		// which would otherwise reinterpret these values. Every object gets a Renderer, so scripts
		// can read renderer.material on any of them.
		GameObject made = new(name);
		made.transform.parent = parent;
		made.transform.localPosition = position;
		made.transform.localScale = Vector3.one * scale;
		made.SetActive(active);
		made.AddComponent<Renderer>();
		return made;
	}

	static void AddBox(GameObject owner, Vector3 size, bool trigger) {
		BoxCollider box = owner.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
	}

	/// <summary>A room and its tubes, each facing out of the room about the vertical.</summary>
	static GameObject Room(string name, Vector3 position, Vector3 size, params (float x, float y, float z, float facing, bool exitOnly)[] tubes) {
		GameObject room = Make(name, null, position);
		room.transform.localScale = size;
		foreach (var tube in tubes) {
			GameObject made = Make("Tube", room.transform, new Vector3(tube.x, tube.y, tube.z));
			made.transform.localEulerAngles = new Vector3(0, tube.facing, 0);
			made.AddComponent<TubeRoomInvokator>().isExitOnly = tube.exitOnly;
		}
		return room;
	}

	static GameObject Spawns(string name, GameObject spawned, Material roomMaterial) {
		Spawner spawner = Make(name, active: false).AddComponent<Spawner>();
		spawner.spawnedObject = spawned;
		spawner.roomMaterial = roomMaterial;
		spawner.minScale = Vector3.one * 0.5f;
		spawner.maxScale = Vector3.one * 1.5f;
		return spawner.gameObject;
	}

	static GameObject Pulverizes(string name, GameObject pulverized, float minScale, float maxScale, int count) {
		Pulverizer pulverizer = Make(name, active: false).AddComponent<Pulverizer>();
		pulverizer.pulverized = pulverized;
		pulverizer.minScale = Vector3.one * minScale;
		pulverizer.maxScale = Vector3.one * maxScale;
		pulverizer.instanceCount = count;
		return pulverizer.gameObject;
	}

	static Material Tint(float r, float g, float b) {
		return new Material { color = new Color(r, g, b) };
	}

	static GameObject Text(string name, string text) {
		GameObject made = Make(name);
		made.AddComponent<GUIText>().text = text;
		return made;
	}
}
