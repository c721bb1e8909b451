// Stand-in for the Unity engine, which can't run here and is not rebuilt: only the members that the
// scripts in src/ and the example (doing Unity's part) call, each doing the plain real thing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Copies a GameObject with its children and components. A field of a copied component that points
		/// into the original's hierarchy points at the copy; assets are shared.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copies = new Dictionary<Object, Object>();
			var copy = ((GameObject)original).Copy(copies);
			foreach (var component in copies.Values.OfType<Component>())
				for (var type = component.GetType(); type != null; type = type.BaseType)
					foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (field.GetValue(component) is Object value && copies.TryGetValue(value, out var copied))
							field.SetValue(component, copied);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object
	{
		/// <summary>
		/// The scene: every object made since the level was loaded.
		/// </summary>
		public static readonly List<GameObject> scene = new List<GameObject>();

		public string tag = "Untagged";

		public bool active = true;

		private readonly List<Component> components = new List<Component>();

		public GameObject(string name = null)
		{
			this.name = name;
			AddComponent<Transform>();
			scene.Add(this);
		}

		public Transform transform => GetComponent<Transform>();

		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public static GameObject Find(string name) => scene.FirstOrDefault(o => o.activeInHierarchy && o.name == name);

		public static GameObject FindWithTag(string tag) => scene.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);

		/// <summary>
		/// Calls the method on each behaviour of this object that has it; a routine it returns runs as a coroutine.
		/// </summary>
		public void SendMessage(string method)
		{
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
				if (behaviour.GetType().GetMethod(method, Type.EmptyTypes)?.Invoke(behaviour, null) is IEnumerator routine)
					behaviour.StartCoroutine_Auto(routine);
		}

		public void BroadcastMessage(string method)
		{
			SendMessage(method);
			foreach (Transform child in transform)
				if (child.gameObject.active)
					child.gameObject.BroadcastMessage(method);
		}

		internal GameObject Copy(Dictionary<Object, Object> copies)
		{
			var copy = new GameObject(name) { tag = tag, active = active };
			copy.components.Clear();
			copies[this] = copy;
			foreach (var component in components)
				copy.components.Add((Component)(copies[component] = component.Clone()));
			foreach (Transform child in transform)
				child.gameObject.Copy(copies).transform.parent = copy.transform;
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		internal virtual Component Clone() => (Component)MemberwiseClone();
	}

	public class Coroutine
	{
	}

	public class MonoBehaviour : Component
	{
		/// <summary>
		/// Runs the routine, and each routine it yields, to its end: every load is done when it is asked for.
		/// </summary>
		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			while (routine.MoveNext())
				if (routine.Current is IEnumerator inner)
					StartCoroutine_Auto(inner);
			return new Coroutine();
		}
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 position;

		public Quaternion rotation = Quaternion.identity;

		public Vector3 localScale = new Vector3(1, 1, 1);

		private Transform parentTransform;

		private List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator() => children.GetEnumerator();

		internal override Component Clone()
		{
			var copy = (Transform)base.Clone();
			copy.parentTransform = null;
			copy.children = new List<Transform>();
			return copy;
		}
	}

	public record struct Vector2(float x, float y)
	{
		public static Vector2 operator *(Vector2 vector, float factor) => new Vector2(vector.x * factor, vector.y * factor);
	}

	public record struct Vector3(float x, float y, float z);

	public record struct Quaternion(float x, float y, float z, float w)
	{
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	}

	public class Texture2D : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Material
	{
		public Texture2D mainTexture;
	}

	public class Renderer : Component
	{
		public Material material = new Material();

		internal override Component Clone()
		{
			var copy = (Renderer)base.Clone();
			copy.material = new Material { mainTexture = material.mainTexture };
			return copy;
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class AudioSource : Component
	{
		/// <summary>
		/// What was played, for the host to print.
		/// </summary>
		public static readonly List<(AudioClip clip, float volume)> played = new List<(AudioClip, float)>();

		public void PlayOneShot(AudioClip clip, float volume) => played.Add((clip, volume));
	}

	public class Camera : Component
	{
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
	}

	public static class Input
	{
		/// <summary>
		/// The mouse button that the host pressed this frame, or -1.
		/// </summary>
		public static int buttonDown = -1;

		public static bool GetMouseButtonDown(int button) => button == buttonDown;
	}

	public static class Application
	{
		public static string openedURL;

		public static int loadedLevel;

		/// <summary>
		/// Set by the host: builds the level with this index into the cleared scene.
		/// </summary>
		public static Action<int> buildLevel;

		public static void OpenURL(string url) => openedURL = url;

		public static void LoadLevel(int index)
		{
			GameObject.scene.Clear();
			buildLevel(loadedLevel = index);
		}
	}

	public static class Random
	{
		public static int Range(int min, int max) => System.Random.Shared.Next(min, Math.Max(min, max));
	}

	public class WWW
	{
		private static readonly HttpClient client = new HttpClient();

		public string text = string.Empty;

		public Texture2D texture;

		/// <summary>
		/// Fetches the address at once over HTTP, through HttpClient.DefaultProxy where one is set.
		/// </summary>
		public WWW(string url)
		{
			try
			{
				text = client.GetStringAsync(url).Result;
				texture = new Texture2D { name = System.IO.Path.GetFileName(url) };
			}
			catch (AggregateException)
			{
			}
		}
	}
}
