// Stand-in for the Unity engine (UnityEngine): the members the game's scripts call, plus the frame loop
// (Engine.RunFrame) that the engine itself would run. No renderer, physics or scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Only a null reference makes this false here; in Unity a destroyed object also tests
		/// false, but this stub has no Destroy.
		/// </summary>
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }

		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object
		{
			return GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }

		public GameObject(string name)
		{
			this.name = name;
			all.Add(this);
			transform = AddComponent<Transform>();
		}

		/// <summary>Awake runs at once, as in Unity; Start waits for the next frame.</summary>
		public T AddComponent<T>() where T : Component
		{
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
			{
				Engine.notStarted.Add(behaviour);
				Engine.Invoke(behaviour, "Awake");
			}
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

		/// <summary>
		/// Unity also calls OnEnable or OnDisable and switches off the children's activity; this
		/// stub only sets the flag.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public static GameObject Find(string name) { return all.Find(g => g.activeSelf && g.name == name); }

		/// <summary>Calls the named method, public or not, on every component that has it.</summary>
		public void SendMessage(string methodName, object value)
		{
			// Unity's default SendMessage logs an error when no component has the method; this
			// stub skips such components silently.
			foreach (Component component in components.ToList())
				Engine.Invoke(component, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Transform : Component
	{
		public Vector3 position;
	}

	public class MonoBehaviour : Component
	{
		public static void print(object message) { Debug.Log(message); }
	}

	/// <summary>The engine's frame loop, which the host (example or test) drives.</summary>
	public static class Engine
	{
		internal static readonly List<MonoBehaviour> notStarted = new List<MonoBehaviour>();
		static List<Action> later = new List<Action>();

		/// <summary>Queues a callback for the next frame, as the engine delivers a service's answer.</summary>
		public static void Later(Action action) { lock (later) later.Add(action); }

		/// <summary>True while callbacks wait for a frame.</summary>
		public static bool Pending { get { lock (later) return later.Count > 0; } }

		/// <summary>One frame: queued callbacks, then Start once for new components, then Update on each live one.</summary>
		public static void RunFrame()
		{
			List<Action> due;
			lock (later) { due = later; later = new List<Action>(); }
			due.ForEach(a => a());
			List<MonoBehaviour> starting = notStarted.ToList();
			notStarted.Clear();
			// A behaviour whose object is inactive this frame loses its Start for good, since the
			// list was already cleared; Unity runs Start once the object is activated.
			foreach (MonoBehaviour behaviour in starting.Where(b => b.gameObject.activeSelf))
				Invoke(behaviour, "Start");
			foreach (MonoBehaviour behaviour in GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
				Invoke(behaviour, "Update");
		}

		internal static void Invoke(object target, string methodName, params object[] args)
		{
			MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
			method?.Invoke(target, args);
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
	}

	public static class Mathf
	{
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Clamp(float value, float min, float max) { return Math.Clamp(value, min, max); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
	}

	/// <summary>Both are settings of the host: a test points persistentDataPath at a fresh folder.</summary>
	public static class Application
	{
		static string dataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
		public static string identifier = "com.example.survival";

		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}
	}

	/// <summary>Kept in memory; Save writes them to PlayerPrefs.json under persistentDataPath, where they are read from.</summary>
	public static class PlayerPrefs
	{
		static string loadedFrom;
		static Dictionary<string, double> values;

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, double> Values
		{
			get
			{
				if (loadedFrom != file)
				{
					loadedFrom = file;
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, double>>(File.ReadAllText(file)) : new Dictionary<string, double>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out double v) ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out double v) ? (float)v : defaultValue; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(Values)); }
	}

	/// <summary>Public fields only, as Unity serializes them; enums by name.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			IncludeFields = true,
			Converters = { new JsonStringEnumConverter() },
			TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } }
		};

		static void FieldsOnly(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
				return;
			foreach (JsonPropertyInfo property in info.Properties.Where(p => !(p.AttributeProvider is FieldInfo)).ToList())
				info.Properties.Remove(property);
			if (info.CreateObject == null && !info.Type.IsAbstract)
				info.CreateObject = () => RuntimeHelpers.GetUninitializedObject(info.Type);
		}

		public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}

	/// <summary>A real HTTP POST; isDone turns true when the answer (or the failure) is in.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> request;

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
			foreach (KeyValuePair<string, string> header in headers)
				message.Headers.Add(header.Key, header.Value);
			request = Send(message);
		}

		static async Task<byte[]> Send(HttpRequestMessage message)
		{
			using (HttpResponseMessage response = await client.SendAsync(message))
				return await response.EnsureSuccessStatusCode().Content.ReadAsByteArrayAsync();
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return request.IsCompletedSuccessfully ? null : request.Exception?.GetBaseException().Message; } }
		public byte[] bytes { get { return request.IsCompletedSuccessfully ? request.Result : new byte[0]; } }
		public void Dispose() { }
	}
}
