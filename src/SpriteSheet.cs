using UnityEngine;

public class SpriteSheet : MonoBehaviour {
	public Material material;
	public string atlasFilePath;
	public string imageFileName;	//only one
	
	Vector2 offset;	//offset is in the textureAtlas in top left origin. We need to converted to bottom left before setting
	Vector2 size;	//size is actual size of image (not scaled to anything at this point)
	Vector2 textureAtlasSize;	//actual size of the complete textureAtlas
	
	Vector2 convertedSize; //size w.r.t to the actual size of the atlas
	Vector2 convertedOffset; //offset w.r.t to the actual size of the atlas AND in bottom left origin
	public float scaleDownFactor = 1.0f;	//scales the resultant image by an additional factor
		
	/// <summary>
	/// An empty imageFileName skips setup, leaving the material's offset and scale as they are.
	/// </summary>
	void Start() {
		if(imageFileName.Length > 0){
			doWork();
		}
	}
	
	public void doWork(){
		createOffsetsAndSizes();
		
		// sharedMaterial is changed, so other objects on the same material show this cut too.
		renderer.sharedMaterial.SetTextureOffset ("_MainTex", convertedOffset);
		renderer.sharedMaterial.SetTextureScale ("_MainTex", convertedSize);
	}
		
	void createOffsetsAndSizes(){
		BackWork back = GameObject.Find("BackWork").GetComponent<BackWork>();
		textureAtlasSize = back.GetMetaDataFor(atlasFilePath);
		
		Rect imageRect = back.GetRectFor(imageFileName, atlasFilePath);
		offset = new Vector2(imageRect.x, imageRect.y);
		// Pixels map to units at 100 per unit, e.g. a 128 px wide image with scaleDownFactor 1
		// gets x scale 1.28.
		size = new Vector2(imageRect.width, imageRect.height);
		
		
		//we do not want to change z value of local scale coz we don't want the image to go flat.
		transform.localScale = new Vector3(size.x/(scaleDownFactor*100.0f), size.y/(scaleDownFactor*100.0f), transform.localScale.z);	//dividing by 100.0 to convert pixels to unityUnits
		
		// UVs are fractions of the atlas, e.g. a 128x64 image at (256,128) in a 1024x512 atlas
		// gives size (0.125, 0.125) and offset (0.25, 1 - 0.25 - 0.125 = 0.625), moving y from
		// top-left to bottom-left.
		convertedSize = new Vector2(size.x/textureAtlasSize.x, size.y/textureAtlasSize.y);
		convertedOffset = new Vector2(offset.x/textureAtlasSize.x, 1 - offset.y/textureAtlasSize.y - convertedSize.y);
	}
}
