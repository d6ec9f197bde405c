using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reads sprite atlases (a .atlas text in Resources): the atlas size and each image's pixel rect,
/// with a top-left origin.
/// </summary>
public class BackWork : MonoBehaviour {
	
	public Vector2 GetMetaDataFor(string atlasPath){
		Rect atlas = ReadAtlas(atlasPath)[""];
		return new Vector2(atlas.width, atlas.height);
	}
	
	public Rect GetRectFor(string imageName, string atlasPath){
		return ReadAtlas(atlasPath)[imageName];
	}
	
	// The header's "size: W,H" goes under the empty name; each image is its name line followed by
	// indented "xy: X, Y" and "size: W, H" lines.
	Dictionary<string, Rect> ReadAtlas(string atlasPath){
		TextAsset atlas = Resources.Load(atlasPath) as TextAsset;
		Dictionary<string, Rect> rects = new Dictionary<string, Rect>();
		string imageName = "";
		Rect rect = new Rect();
		foreach(string line in atlas.text.Split('\n')){
			string[] pair = line.Trim().Split(':');
			if(pair.Length == 1){
				// The first name line is the atlas page, the later ones are images.
				if(line.Trim().Length > 0) imageName = rects.Count == 0 ? "" : line.Trim();
				continue;
			}
			string[] values = pair[1].Split(',');
			if(pair[0] == "xy"){
				rect.x = float.Parse(values[0]);
				rect.y = float.Parse(values[1]);
			} else if(pair[0] == "size"){
				rect.width = float.Parse(values[0]);
				rect.height = float.Parse(values[1]);
			} else {
				continue;
			}
			rects[imageName] = rect;
		}
		return rects;
	}
}
