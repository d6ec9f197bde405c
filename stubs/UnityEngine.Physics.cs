// Stand-in for the game engine's physics, camera and input (UnityEngine, 4.x scripting API): boxes
// along the axes, an orthographic camera looking along +z, and input that the host sets for one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

public class BoxCollider : Component {
	public Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);

	// Half extents in the world: size scaled by localScale.
	internal Vector3 HalfSize(){
		Vector3 scale = transform.localScale;
		return new Vector3(size.x * scale.x, size.y * scale.y, size.z * scale.z) * 0.5f;
	}

	internal bool Overlaps(Vector3 center, Vector3 half){
		Vector3 d = transform.position - center, h = HalfSize();
		return System.Math.Abs(d.x) < h.x + half.x && System.Math.Abs(d.y) < h.y + half.y && System.Math.Abs(d.z) < h.z + half.z;
	}
}

public class Rigidbody : Component {
	public bool isKinematic = false;
	public bool useGravity = true;
	public Vector3 velocity, angularVelocity;
	List<BoxCollider> m_touching = new List<BoxCollider>();

	// Moves by velocity; a move into another box stops the body there and reports each box it starts
	// to touch with OnCollisionEnter to the body's components.
	internal void Step(){
		if(useGravity) velocity = velocity + Physics.gravity * Time.deltaTime;
		BoxCollider box = GetComponent<BoxCollider>();
		Vector3 next = transform.position + velocity * Time.deltaTime;
		List<BoxCollider> touching = Physics.Colliders().Where(c => c.gameObject != gameObject && c.Overlaps(next, box.HalfSize())).ToList();
		foreach(BoxCollider other in touching.Except(m_touching)){
			Vector3 p = other.transform.position, h = other.HalfSize();
			ContactPoint contact = new ContactPoint { point = new Vector3(System.Math.Clamp(next.x, p.x - h.x, p.x + h.x), System.Math.Clamp(next.y, p.y - h.y, p.y + h.y), System.Math.Clamp(next.z, p.z - h.z, p.z + h.z)) };
			Collision collision = new Collision { gameObject = other.gameObject, contacts = new ContactPoint[] { contact } };
			foreach(Component c in gameObject.m_components.ToList()) Host.Send(c, "OnCollisionEnter", collision);
		}
		if(touching.Count > 0){
			velocity = Vector3.zero;
			m_touching = touching;
		} else {
			transform.position = next;
			// A box within a small gap still counts as touched, so a body resting on it enters it once.
			m_touching = m_touching.Where(c => c.Overlaps(next, box.HalfSize() + new Vector3(0.1f, 0.1f, 0.1f))).ToList();
		}
	}
}

public struct ContactPoint {
	public Vector3 point;
}

public class Collision {
	public GameObject gameObject;
	public ContactPoint[] contacts;
}

public struct Ray {
	public Vector3 origin, direction;
}

public struct RaycastHit {
	public Transform transform;
	public Vector3 point;
}

public static class Physics {
	public static Vector3 gravity = new Vector3(0.0f, -9.81f, 0.0f);

	internal static IEnumerable<BoxCollider> Colliders(){
		return Host.Active().Select(g => g.GetComponent<BoxCollider>()).Where(c => c != null);
	}

	internal static void Step(){
		foreach(Rigidbody body in Host.Active().Select(g => g.rigidbody).Where(b => b != null && !b.isKinematic)) body.Step();
	}

	// The nearest box that the ray crosses; rays run along +z, as the orthographic camera casts them.
	public static bool Raycast(Ray ray, out RaycastHit hit, float distance){
		hit = new RaycastHit();
		float nearest = distance;
		foreach(BoxCollider box in Colliders()){
			Vector3 p = box.transform.position, h = box.HalfSize();
			float along = p.z - h.z - ray.origin.z;
			if(System.Math.Abs(ray.origin.x - p.x) <= h.x && System.Math.Abs(ray.origin.y - p.y) <= h.y && along >= 0.0f && along <= nearest){
				nearest = along;
				hit.transform = box.transform;
				hit.point = new Vector3(ray.origin.x, ray.origin.y, p.z - h.z);
			}
		}
		return hit.transform != null;
	}
}

// Orthographic: orthographicSize is half the view's height in world units.
public class Camera : Component {
	public float orthographicSize = 5.0f;
	public int pixelWidth = 800, pixelHeight = 800;

	public static Camera main { get { GameObject go = GameObject.FindGameObjectWithTag("MainCamera"); return go ? go.GetComponent<Camera>() : null; } }

	public Vector3 ScreenToWorldPoint(Vector3 position){
		float halfWidth = orthographicSize * pixelWidth / pixelHeight;
		Vector3 c = transform.position;
		return new Vector3(c.x + (position.x / pixelWidth * 2.0f - 1.0f) * halfWidth, c.y + (position.y / pixelHeight * 2.0f - 1.0f) * orthographicSize, c.z + position.z);
	}

	public Vector3 WorldToScreenPoint(Vector3 position){
		float halfWidth = orthographicSize * pixelWidth / pixelHeight;
		Vector3 c = transform.position;
		return new Vector3(((position.x - c.x) / halfWidth + 1.0f) * 0.5f * pixelWidth, ((position.y - c.y) / orthographicSize + 1.0f) * 0.5f * pixelHeight, position.z - c.z);
	}

	public Ray ScreenPointToRay(Vector3 position){
		return new Ray { origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0.0f)), direction = new Vector3(0.0f, 0.0f, 1.0f) };
	}
}

public enum KeyCode { None, Escape, Menu }

public enum TouchPhase { Began, Moved, Ended, Canceled }

public struct Touch {
	public TouchPhase phase;
	public Vector2 position;
}

// The host sets these for one frame; the frame loop clears them after Update.
public static class Input {
	public static KeyCode keyDown = KeyCode.None;
	public static bool mouseButtonDown, mouseButtonUp;
	public static Vector3 mousePosition;
	public static Touch[] touches = new Touch[0];

	public static bool GetKeyDown(KeyCode key){ return key == keyDown; }
	public static bool GetMouseButtonDown(int button){ return button == 0 && mouseButtonDown; }
	public static bool GetMouseButtonUp(int button){ return button == 0 && mouseButtonUp; }
	public static int touchCount { get { return touches.Length; } }
	public static Touch GetTouch(int index){ return touches[index]; }

	internal static void Clear(){
		keyDown = KeyCode.None;
		mouseButtonDown = mouseButtonUp = false;
		touches = new Touch[0];
	}
}
}
