// Stand-in for the Unity engine: objects, the scene and its frames. Plain; no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Only GameObjects can be copied here, and passing a component fails the cast. Unity
		/// instead clones the component's whole object.
		/// </summary>
		public static Object Instantiate(Object original) => Engine.Copy((GameObject)original);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = Engine.Copy((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj) => Engine.destroys.Add(obj);
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

		// As in Unity, a destroyed object equals null.
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => base.Equals(other);
		public override int GetHashCode() => base.GetHashCode();
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new();
		public Transform transform { get; }
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public Renderer renderer => GetComponent<Renderer>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Light light => GetComponent<Light>();
		public AudioSource audio => GetComponent<AudioSource>();
		public GUIText guiText => GetComponent<GUIText>();

		/// <summary>
		/// This only sets the flag: unlike Unity, no OnEnable or OnDisable is sent.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new() {
			foreach (RequireComponent required in typeof(T).GetCustomAttributes(typeof(RequireComponent), true)) {
				if (!components.Any(required.type.IsInstanceOfType)) {
					Attach((Component)Activator.CreateInstance(required.type));
				}
			}
			return (T)Attach(new T());
		}

		internal Component Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal Component CopyTo(GameObject owner) {
			Component copy = (Component)MemberwiseClone();
			if (copy is MonoBehaviour behaviour) {
				behaviour.awoken = behaviour.started = false;
			}
			return owner.Attach(copy);
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		/// <summary>Runs the routine to its first yield at once.</summary>
		public void StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
	}

	public class WaitForSeconds(float seconds) {
		internal readonly float seconds = seconds;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent(Type type) : Attribute {
		public readonly Type type = type;
	}

	/// <summary>The stand-in's own calls, for the start and the tests.</summary>
	public static class Engine {
		internal static readonly List<GameObject> objects = new();
		internal static readonly List<Object> destroys = new();
		static readonly List<Routine> routines = new();
		static int frame;

		class Routine(MonoBehaviour owner, IEnumerator body) {
			internal readonly MonoBehaviour owner = owner;
			internal readonly IEnumerator body = body;
			internal int frame;
			internal float until;
		}

		/// <summary>Clears the scene and the clock, as loading an empty level does.</summary>
		public static void LoadEmptyLevel() {
			objects.Clear();
			destroys.Clear();
			routines.Clear();
			Physics.contacts.Clear();
			Input.axes.Clear();
			Input.keysDown.Clear();
			Time.time = 0;
		}

		/// <summary>Awake, Start, Update, coroutines, physics, then the destroys.</summary>
		public static void RunFrame() {
			frame++;
			Time.time += Time.deltaTime;
			MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
			// Awake runs at the start of the next RunFrame, not during Instantiate or AddComponent
			// as it does in Unity.
			foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken && Live(b))) {
				b.awoken = true;
				Call(b, "Awake");
			}
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started && Live(b))) {
				b.started = true;
				if (Call(b, "Start") is IEnumerator routine) {
					b.StartCoroutine(routine);
				}
			}
			foreach (MonoBehaviour b in behaviours.Where(Live)) {
				Call(b, "Update");
			}
			foreach (Routine r in routines.ToArray()) {
				// A routine stops only when its owner is destroyed, whereas Unity also stops it
				// when the object is deactivated.
				if (r.owner.destroyed || frame >= r.frame && Time.time >= r.until && !Step(r)) {
					routines.Remove(r);
				}
			}
			// Physics, and with it the trigger and collision messages, runs after Update and the
			// coroutines, while Unity steps physics before Update.
			Physics.Step();
			foreach (Object o in destroys.ToArray()) {
				Kill(o);
			}
			destroys.Clear();
			Input.keysDown.Clear();
		}

		static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

		static object Call(MonoBehaviour b, string message, params object[] args) {
			MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal static void Send(GameObject target, string message, object arg) {
			foreach (MonoBehaviour b in target.components.OfType<MonoBehaviour>().ToArray()) {
				Call(b, message, arg);
			}
		}

		internal static void StartRoutine(MonoBehaviour owner, IEnumerator body) {
			Routine r = new(owner, body);
			if (Step(r)) {
				routines.Add(r);
			}
		}

		static bool Step(Routine r) {
			if (!r.body.MoveNext()) {
				return false;
			}
			r.frame = frame + 1;
			r.until = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
			return true;
		}

		static void Kill(Object o) {
			if (o is null || o.destroyed) {
				return;
			}
			o.destroyed = true;
			if (o is Component component) {
				component.gameObject.components.Remove(component);
			} else if (o is GameObject dead) {
				objects.Remove(dead);
				dead.components.ForEach(c => c.destroyed = true);
				foreach (Transform child in dead.transform.children.ToArray()) {
					Kill(child.gameObject);
				}
				dead.transform.parent?.children.Remove(dead.transform);
			}
		}

		/// <summary>A copy whose behaviours refer to its own parts where they referred into the original.</summary>
		internal static GameObject Copy(GameObject original) {
			Dictionary<Object, Object> parts = new();
			GameObject copy = Clone(original, null, parts);
			copy.name = original.name + "(Clone)";
			foreach (MonoBehaviour b in parts.Values.OfType<MonoBehaviour>()) {
				for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.GetValue(b) is Object o && parts.TryGetValue(o, out Object own)) {
							f.SetValue(b, own);
						}
					}
				}
			}
			return copy;
		}

		static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> parts) {
			GameObject copy = new(original.name);
			copy.SetActive(original.activeSelf);
			Transform from = original.transform, to = copy.transform;
			to.parent = parent;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			parts[original] = copy;
			parts[from] = to;
			foreach (Component c in original.components) {
				parts[c] = c.CopyTo(copy);
			}
			foreach (Transform child in from.children) {
				Clone(child.gameObject, to, parts);
			}
			return copy;
		}
	}
}
