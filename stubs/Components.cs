// Stand-in for the Unity engine: renderers, lights, sound, text and the camera, as plain state.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Material : Object {
		Dictionary<string, Color> colors = new();
		Dictionary<string, float> floats = new();

		public Material() {
		}

		public Material(Material source) {
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}

		/// <summary>The "_Color" entry; an unset colour reads as clear black.</summary>
		public Color color {
			get => GetColor("_Color");
			set => SetColor("_Color", value);
		}

		public Color GetColor(string propertyName) => colors.GetValueOrDefault(propertyName);
		public float GetFloat(string propertyName) => floats.GetValueOrDefault(propertyName);

		public void SetColor(string propertyName, Color value) => colors[propertyName] = value;
		public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
	}

	public class Renderer : Component {
		Material shared = new();
		Renderer owner;

		/// <summary>Read, gives this renderer its own copy the first time; assigned, shares the given one.</summary>
		public Material material {
			get {
				if (owner != this) {
					shared = new Material(shared);
					owner = this;
				}
				return shared;
			}
			set {
				shared = value;
				owner = this;
			}
		}
	}

	public class Light : Component {
		public float intensity = 1, range = 10;
	}

	public class AudioClip : Object {
		public float length;
	}

	/// <summary>Makes no sound: playing lasts the clip's length, or for good when looping.</summary>
	public class AudioSource : Component {
		public AudioClip clip;
		public bool playOnAwake = true, loop;
		public float volume = 1;
		float playedAt = float.NaN;

		public bool isPlaying => clip != null && (loop ? playedAt >= 0 : Time.time < playedAt + clip.length);

		public void Play() => playedAt = Time.time;
	}

	public class GUIText : Component {
		public string text = "";
		public Color color = Color.white;
	}

	public class Camera : Component {
		public float fieldOfView = 60;

		/// <summary>The first active camera.</summary>
		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();
		public static Camera mainCamera => main;
	}
}
