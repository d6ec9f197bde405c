// The start: does the engine's part for the game's scripts. It builds the "Menu" and "GamePlay"
// scenes from the game's own classes (blank textures, silent clips), loads "Menu" or the scene named
// on the command line, and reads commands from standard input, one a line:
//   scene NAME | wait SECONDS | click NAME | drag NAME X | key Escape|Menu | platform Android|Desktop | show
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {

	public static void Main(string[] args){
		Scenes.Setup();
		Host.LoadScene(args.Length > 0 ? args[0] : "Menu");
		Host.Frame();
		string line;
		while(!Host.quit && (line = Console.ReadLine()) != null){
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0) continue;
			try {
				Run(words);
			} catch(Exception e){
				Console.WriteLine("? " + e.GetBaseException().Message);
			}
		}
		// Closing the program quits the game, as closing the app does.
		if(!Host.quit) Application.Quit();
	}

	static void Run(string[] words){
		switch(words[0]){
			case "scene": Host.LoadScene(words[1]); Host.Frame(); break;
			case "wait": Host.Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
			case "click": Click(words[1]); break;
			case "drag": Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
			case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1])); break;
			case "platform": Application.platform = words[1] == "Android" ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer; break;
			case "show": Show(); break;
			default: Console.WriteLine("? commands: scene NAME, wait SECONDS, click NAME, drag NAME X, key Escape|Menu, platform Android|Desktop, show"); break;
		}
	}

	// Press and release on the centre of the named active object, one frame each.
	public static void Click(string name){
		Vector3 point = ScreenPointOf(name);
		Touch(TouchPhase.Began, point);
		Touch(TouchPhase.Ended, point);
	}

	// Press on the named object, move to world x, release: a frame each.
	public static void Drag(string name, float x){
		Vector3 point = ScreenPointOf(name);
		Touch(TouchPhase.Began, point);
		point.x = Camera.main.WorldToScreenPoint(new Vector3(x, 0.0f, 0.0f)).x;
		Touch(TouchPhase.Moved, point);
		Touch(TouchPhase.Ended, point);
	}

	public static void Key(KeyCode key){
		Input.keyDown = key;
		Host.Frame();
	}

	static Vector3 ScreenPointOf(string name){
		GameObject go = GameObject.Find(name);
		if(!go) throw new ArgumentException("no active object named " + name);
		return Camera.main.WorldToScreenPoint(go.transform.position);
	}

	// One frame of input: a touch on the phone, the left mouse button elsewhere.
	static void Touch(TouchPhase phase, Vector3 point){
		if(Application.platform == RuntimePlatform.Android){
			Input.touches = new Touch[] { new Touch { phase = phase, position = new Vector2(point.x, point.y) } };
		} else {
			Input.mousePosition = point;
			Input.mouseButtonDown = phase == TouchPhase.Began;
			Input.mouseButtonUp = phase == TouchPhase.Ended;
		}
		Host.Frame();
	}

	static void Show(){
		foreach(GameObject go in Host.Active()){
			string line = go.name + " " + go.transform.position;
			TextMesh text = go.GetComponent<TextMesh>();
			if(text != null) line += " text=\"" + text.text + "\"";
			Renderer renderer = go.renderer;
			if(renderer != null && renderer.sharedMaterial.mainTexture != null) line += " texture=" + renderer.sharedMaterial.mainTexture.name;
			if(renderer != null && renderer.sharedMaterial.mainTextureScale.x != 1.0f) line += " uv=" + renderer.sharedMaterial.mainTextureOffset + "/" + renderer.sharedMaterial.mainTextureScale;
			Console.WriteLine(line);
		}
	}
}
