// Stand-in for the game engine's rendering, sound, web and phone access (UnityEngine, 4.x scripting
// API). What a player would see or hear leaves as one printed line; WWW makes a real HTTP GET, and
// AndroidJavaClass is a phone with none of the asked-for apps installed: each call is printed and
// answers the default value.
using System;
using System.Net.Http;

namespace UnityEngine {

public class Texture2D : Object {
	internal byte[] m_data;
	public Texture2D(int width, int height){}
}

public class Material : Object {
	public Texture2D mainTexture;
	public Vector2 mainTextureOffset = new Vector2(0.0f, 0.0f), mainTextureScale = new Vector2(1.0f, 1.0f);

	public Material(){}

	public Material(Material source){
		name = source.name;
		mainTexture = source.mainTexture;
		mainTextureOffset = source.mainTextureOffset;
		mainTextureScale = source.mainTextureScale;
	}

	// Only "_MainTex" is used by the game.
	public void SetTextureOffset(string propertyName, Vector2 offset){ mainTextureOffset = offset; }
	public void SetTextureScale(string propertyName, Vector2 scale){ mainTextureScale = scale; }
}

public class Renderer : Component {
	public Material sharedMaterial;
	bool m_instanced;

	// The first use copies the shared material, so changes stay with this renderer.
	public Material material {
		get {
			if(!m_instanced){
				sharedMaterial = new Material(sharedMaterial);
				m_instanced = true;
			}
			return sharedMaterial;
		}
		set { sharedMaterial = value; m_instanced = true; }
	}
}

public class TextMesh : Component {
	public string text = "";
}

public class AudioClip : Object {}

public class AudioSource : Component {
	public AudioClip clip;
	public void Play(){ Console.WriteLine("music on: " + clip.name); }
	public void Stop(){ Console.WriteLine("music off"); }
	public static void PlayClipAtPoint(AudioClip clip, Vector3 position){ Console.WriteLine("sound: " + clip.name); }
}

// Done once constructed: error is set on failure, text and texture hold what came back.
public class WWW {
	static HttpClient m_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
	public bool isDone = true;
	public string error, text = "";
	public Texture2D texture;

	public WWW(string url){
		try {
			HttpResponseMessage response = m_client.GetAsync(url).Result;
			byte[] data = response.Content.ReadAsByteArrayAsync().Result;
			text = System.Text.Encoding.UTF8.GetString(data);
			if(!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			else texture = new Texture2D(0, 0) { name = System.IO.Path.GetFileName(new Uri(url).AbsolutePath), m_data = data };
		} catch(Exception e){
			error = e.GetBaseException().Message;
		}
	}
}

public class AndroidJavaClass {
	string m_className;
	public AndroidJavaClass(string className){ m_className = className; }

	public void CallStatic(string methodName, params object[] args){
		Console.WriteLine("phone: " + m_className + "." + methodName + "(" + string.Join(", ", args) + ")");
	}

	public T CallStatic<T>(string methodName, params object[] args){
		CallStatic(methodName, args);
		return default(T);
	}
}
}
