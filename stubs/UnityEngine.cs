// Stand-in for the game engine (UnityEngine, 4.x scripting API): objects, components, transforms and
// the frame loop, with only the members that the game's scripts and the start call. Host is the
// engine's own part: the start and the tests build scenes with it and run frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y){ this.x = x; this.y = y; }
	public static implicit operator Vector3(Vector2 v){ return new Vector3(v.x, v.y, 0.0f); }
	public override string ToString(){ return string.Format("({0:0.###}, {1:0.###})", x, y); }
}

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero { get { return new Vector3(0.0f, 0.0f, 0.0f); } }
	public static Vector3 operator +(Vector3 a, Vector3 b){ return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b){ return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator *(Vector3 a, float d){ return new Vector3(a.x * d, a.y * d, a.z * d); }
	/// <summary>
	/// Unity prints vectors with one decimal each, as "(1.0, 1.5, 0.0)"; this stub drops trailing
	/// zeros and keeps up to two decimals (three for Vector2), so it prints "(1, 1.5, 0)".
	/// </summary>
	public override string ToString(){ return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
}

/// <summary>
/// This stub's Quaternion holds no components, so a rotation carries nothing; Unity's Quaternion
/// has x, y, z and w, and its identity is (0, 0, 0, 1).
/// </summary>
public struct Quaternion {
	public static Quaternion identity { get { return new Quaternion(); } }
}

public struct Rect {
	public float x, y, width, height;
}

public class Object {
	internal bool m_destroyed;
	public virtual string name { get; set; }

	// False once destroyed, as the engine's objects compare to null.
	public static implicit operator bool(Object o){ return o != null && !o.m_destroyed; }

	public static Object Instantiate(Object original, Vector3 position, Quaternion rotation){
		// Unity's Instantiate also takes a component and copies its whole object; here the
		// original is cast to GameObject, so anything else throws.
		GameObject copy = Host.Clone((GameObject)original);
		copy.transform.position = position;
		copy.transform.rotation = rotation;
		return copy;
	}

	public static void Destroy(Object obj, float t = 0.0f){
		Host.m_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
	}

	public static void DestroyObject(Object obj, float t = 0.0f){
		Destroy(obj, t);
	}
}

public class GameObject : Object {
	public string tag = "Untagged";
	public Transform transform;
	internal bool m_active = true;
	internal List<Component> m_components = new List<Component>();

	public GameObject(string name){
		this.name = name;
		transform = AddComponent<Transform>();
		Host.m_objects.Add(this);
	}

	public T AddComponent<T>() where T : Component, new(){
		T component = new T();
		component.gameObject = this;
		m_components.Add(component);
		return component;
	}

	public T GetComponent<T>() where T : Component {
		return m_components.OfType<T>().FirstOrDefault();
	}

	public void SetActive(bool value){ m_active = value; }
	public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
	public Renderer renderer { get { return GetComponent<Renderer>(); } }
	public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }

	public static GameObject Find(string name){ return Host.Active().FirstOrDefault(g => g.name == name); }
	/// <summary>
	/// A tag that is not defined gives null here, and an empty array below, unlike Unity, which
	/// throws.
	/// </summary>
	public static GameObject FindGameObjectWithTag(string tag){ return Host.Active().FirstOrDefault(g => g.tag == tag); }
	public static GameObject[] FindGameObjectsWithTag(string tag){ return Host.Active().Where(g => g.tag == tag).ToArray(); }
}

public class Component : Object {
	public GameObject gameObject;
	internal bool m_started;
	public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
	public string tag { get { return gameObject.tag; } }
	public Transform transform { get { return gameObject.transform; } }
	public Renderer renderer { get { return gameObject.renderer; } }
	public AudioSource audio { get { return gameObject.audio; } }
	public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
}

public class MonoBehaviour : Component {
	public void Invoke(string methodName, float time){ InvokeRepeating(methodName, time, 0.0f); }

	public void InvokeRepeating(string methodName, float time, float repeatRate){
		Host.m_invokes.Add(new Host.Invocation { m_behaviour = this, m_method = methodName, m_time = Time.time + time, m_repeatRate = repeatRate });
	}

	// Runs the routine up to its first yield now; `yield return null` goes on next frame.
	public void StartCoroutine(IEnumerator routine){
		// The yielded value is ignored, so every yield waits exactly one frame here, unlike Unity,
		// which honours yield instructions such as WaitForSeconds.
		if(routine.MoveNext()){
			Host.m_coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
		}
	}
}

// Positions are kept relative to the parent, so moving a parent moves its children.
public class Transform : Component {
	public Quaternion rotation = Quaternion.identity;
	public Vector3 localScale = new Vector3(1.0f, 1.0f, 1.0f);
	Vector3 m_localPosition;
	Transform m_parent;
	internal List<Transform> m_children = new List<Transform>();

	public Vector3 position {
		// The parent's rotation and scale are not applied here: a world position is just the sum
		// of the local offsets, unlike Unity.
		get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
		set { m_localPosition = m_parent == null ? value : value - m_parent.position; }
	}

	public Transform parent {
		get { return m_parent; }
		set {
			Vector3 worldPosition = position;
			if(m_parent != null) m_parent.m_children.Remove(this);
			m_parent = value;
			if(value != null) value.m_children.Add(this);
			position = worldPosition;
		}
	}
}

public static class Time {
	/// <summary>
	/// Each frame lasts a fixed 0.02 s here; in Unity, deltaTime is measured anew each frame.
	/// </summary>
	public static float deltaTime = 0.02f;
	public static float time = 0.0f;
}

public static class Random {
	static System.Random m_random = new System.Random();
	public static int Range(int min, int max){ return m_random.Next(min, max); }
	public static float Range(float min, float max){ return min + (float)m_random.NextDouble() * (max - min); }
}

public static class Debug {
	public static void Log(object message){ Console.WriteLine(message); }
	public static void LogError(object message){ Console.WriteLine("error: " + message); }
}

public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, WP8Player }

public static class Application {
	public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
	public static string bundleIdentifier = "";
	public static string persistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game");

	public static void LoadLevel(string name){ Host.m_levelToLoad = name; }
	public static void OpenURL(string url){ Console.WriteLine("open URL: " + url); }

	public static void Quit(){
		Console.WriteLine("quit");
		foreach(GameObject go in Host.m_objects.ToList()){
			foreach(Component c in go.m_components.ToList()) Host.Send(c, "OnApplicationQuit");
		}
		Host.quit = true;
	}
}

public class TextAsset : Object {
	public string text;
}

public static class Resources {
	// Assets come from the Resources folder beside the program, found by path without extension.
	public static Object Load(string path){
		string folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.GetDirectoryName(path));
		string[] files = System.IO.Directory.Exists(folder) ? System.IO.Directory.GetFiles(folder, System.IO.Path.GetFileName(path) + ".*") : new string[0];
		// Every asset that is found comes back as a TextAsset holding the file's text, whatever
		// its kind; Unity returns the asset's own type, such as a Texture2D.
		return files.Length == 0 ? null : new TextAsset { name = path, text = System.IO.File.ReadAllText(files[0]) };
	}
}

// The engine's own part: the scene, the frame loop, scene loading. Called by the start and the tests.
public static class Host {
	public static Action<string> BuildScene;	// builds the named scene; set by the start
	public static bool quit;
	internal static List<GameObject> m_objects = new List<GameObject>();
	internal static List<KeyValuePair<Object, float>> m_destroys = new List<KeyValuePair<Object, float>>();
	internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> m_coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
	internal static List<Invocation> m_invokes = new List<Invocation>();
	internal static string m_levelToLoad;

	internal class Invocation {
		public MonoBehaviour m_behaviour;
		public string m_method;
		public float m_time, m_repeatRate;
	}

	public static IEnumerable<GameObject> Active(){ return m_objects.Where(g => g.activeInHierarchy).ToList(); }

	// Takes the object and its children out of the scene: it stays only as a prefab to Instantiate.
	public static GameObject Prefab(GameObject go){
		m_objects.Remove(go);
		foreach(Transform child in go.transform.m_children) Prefab(child.gameObject);
		return go;
	}

	public static void LoadScene(string name){
		foreach(GameObject go in m_objects.ToList()) MarkDestroyed(go);
		m_objects.Clear();
		m_destroys.Clear();
		m_coroutines.Clear();
		m_invokes.Clear();
		Console.WriteLine("scene loaded: " + name);
		BuildScene(name);
	}

	public static void Wait(float seconds){
		for(float t = 0.0f; t < seconds && !quit; t += Time.deltaTime) Frame();
	}

	public static void Frame(){
		Time.time += Time.deltaTime;
		StartNewBehaviours();
		Physics.Step();
		foreach(GameObject go in Active()){
			foreach(Component c in go.m_components.ToList()){
				if(c.m_started && go.activeInHierarchy && !go.m_destroyed) Send(c, "Update");
			}
		}
		foreach(Invocation call in m_invokes.Where(i => i.m_time <= Time.time).ToList()){
			if(call.m_behaviour) Send(call.m_behaviour, call.m_method);
			if(call.m_repeatRate > 0.0f) call.m_time += call.m_repeatRate;
			else m_invokes.Remove(call);
		}
		foreach(KeyValuePair<MonoBehaviour, IEnumerator> routine in m_coroutines.ToList()){
			if(!routine.Key || !routine.Key.gameObject.activeInHierarchy || !routine.Value.MoveNext()) m_coroutines.Remove(routine);
		}
		Input.Clear();
		StartNewBehaviours();
		foreach(KeyValuePair<Object, float> destroy in m_destroys.Where(d => d.Value <= Time.time).ToList()){
			m_destroys.Remove(destroy);
			MarkDestroyed(destroy.Key);
		}
		if(m_levelToLoad != null){
			string level = m_levelToLoad;
			m_levelToLoad = null;
			LoadScene(level);
		}
	}

	// Awake then Start for each behaviour of an active object that has not started yet.
	static void StartNewBehaviours(){
		List<Component> fresh;
		while((fresh = Active().SelectMany(g => g.m_components).Where(c => c is MonoBehaviour && !c.m_started).ToList()).Count > 0){
			foreach(Component c in fresh) c.m_started = true;
			foreach(Component c in fresh) Send(c, "Awake");
			foreach(Component c in fresh) Send(c, "Start");
		}
	}

	static void MarkDestroyed(Object obj){
		obj.m_destroyed = true;
		GameObject go = obj as GameObject;
		if(go == null) return;
		m_objects.Remove(go);
		foreach(Component c in go.m_components) c.m_destroyed = true;
		foreach(Transform child in go.transform.m_children) MarkDestroyed(child.gameObject);
	}

	internal static void Send(Component c, string message, params object[] args){
		MethodInfo method = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if(method == null) return;
		method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
	}

	// A copy of the object and its children; references inside it to parts of the original point
	// at their copies. Scripts keep their public fields; the engine's components keep all.
	internal static GameObject Clone(GameObject original){
		Dictionary<Object, Object> map = new Dictionary<Object, Object>();
		CloneTree(original, map);
		foreach(KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component).ToList()){
			for(Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType){
				bool engine = type.Assembly == typeof(Component).Assembly;
				foreach(FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)){
					if(engine || field.IsPublic) field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
				}
			}
		}
		return (GameObject)map[original];
	}

	static void CloneTree(GameObject original, Dictionary<Object, Object> map){
		GameObject copy = new GameObject(original.name);
		copy.tag = original.tag;
		copy.m_active = original.m_active;
		map[original] = copy;
		map[original.transform] = copy.transform;
		foreach(Component c in original.m_components.Where(c => !(c is Transform))){
			Component component = (Component)Activator.CreateInstance(c.GetType());
			component.gameObject = copy;
			copy.m_components.Add(component);
			map[c] = component;
		}
		foreach(Transform child in original.transform.m_children) CloneTree(child.gameObject, map);
	}

	static object Remap(object value, Dictionary<Object, Object> map){
		if(value is Object o && map.ContainsKey(o)) return map[o];
		if(value is Array array){
			Array copy = (Array)array.Clone();
			for(int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
			return copy;
		}
		if(value is IList list && value.GetType().IsGenericType){
			IList copy = (IList)Activator.CreateInstance(value.GetType());
			foreach(object item in list) copy.Add(Remap(item, map));
			return copy;
		}
		return value;
	}
}
}
