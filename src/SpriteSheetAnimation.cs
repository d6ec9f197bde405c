using UnityEngine;
using System.Collections;

/// <summary>
/// Plays frames cut from one atlas; each range in m_animationIndexRanges picks a run of frames and
/// its own rate.
/// </summary>
public class SpriteSheetAnimation : MonoBehaviour {
	public Material material;
	public string atlasFilePath;
	public string[] imageFileName;	//more than one. Inside .atlas file
	public bool enableAnimation;
	public int fps;
	public bool m_BSliding = false;
	/// <summary>
	/// Parallel to imageFileName: entry i holds the UV size and offset of image i.
	/// </summary>
	ArrayList convertedSizes = new ArrayList();
	ArrayList convertedOffsets = new ArrayList();
	
	Vector2 offset;	//offset is in the textureAtlas in top left origin. We need to converted to bottom left before setting
	Vector2 size;	//size is actual size of image (not scaled to anything at this point)
	Vector2 textureAtlasSize;	//actual size of the complete textureAtlas
	
	public Vector3[] m_animationIndexRanges;	//indexes of animation arrays (startIndex, endIndex, fps)
	public bool m_bAnimateOnce = false;
	int m_currentAnimationIndex;	// current index of animation.
	float m_timeForLastChange = 0.0f;
	int m_nTimes = 0;	// no of times played.
	
	public float scaleDownFactor = 1.0f;	//scales the resultant image by an additional factor
	
	int lastFrameIndex = -1;
	
	void Start() {
		if(imageFileName.Length > 0){
			// Copies the material so frame changes here don't move the UVs of other objects
			// sharing it.
			Material newMat = new Material(material);
			gameObject.renderer.material = newMat;
			doWork();
		}
		
		// Runs even with no images, so range 0 starts timing from Start.
		SetAnimationIndex(0);
	
	}
	
	void Update() {
		if(enableAnimation == true){
			//enabled when in level.
			changeToNextImage();
		}
	}
	
	public void doWork(){
		createOffsetsAndSizes();
		
		renderer.sharedMaterial.SetTextureOffset ("_MainTex", (Vector2)convertedOffsets[0]);
		renderer.sharedMaterial.SetTextureScale ("_MainTex", (Vector2)convertedSizes[0]);
	}
		
	void createOffsetsAndSizes(){
		BackWork back = GameObject.Find("BackWork").GetComponent<BackWork>();
		textureAtlasSize = back.GetMetaDataFor(atlasFilePath);		
		
		//generate convertedSizes and convertedOffsets for each
		for(int i = 0 ; i < imageFileName.Length ; i++){
			// localScale is rewritten on every pass, so the object ends up with the last image's
			// size.
			Rect imageRect = back.GetRectFor(imageFileName[i], atlasFilePath);
			offset = new Vector2(imageRect.x, imageRect.y);
			size = new Vector2(imageRect.width, imageRect.height);
			
			
			//we do not want to change z value of local scale coz we don't want the image to go flat.
			transform.localScale = new Vector3(size.x/(scaleDownFactor*100.0f), size.y/(scaleDownFactor*100.0f), transform.localScale.z);	//dividing by 100.0 to convert pixels to unityUnits
			
			Vector2 _convertedSize = new Vector2(size.x/textureAtlasSize.x, size.y/textureAtlasSize.y);
			Vector2 _convertedOffset = new Vector2(offset.x/textureAtlasSize.x, 1 - offset.y/textureAtlasSize.y - _convertedSize.y);
			convertedSizes.Add (_convertedSize);
			convertedOffsets.Add (_convertedOffset);
		}		
	}
	
	void changeToNextImage(){
		// Frames since the range began, e.g. range (4,7,10) after 0.55 s gives 5, wrapped by
		// length 4 to 1, then shifted to frame 5.
		int currentIndex = (int)(((Time.time - m_timeForLastChange)*m_animationIndexRanges[m_currentAnimationIndex].z)); 
		// A range whose end is before its start stays on its start frame.
		if((m_animationIndexRanges[m_currentAnimationIndex].y + 1) - m_animationIndexRanges[m_currentAnimationIndex].x > 0){
			currentIndex %= (int)((m_animationIndexRanges[m_currentAnimationIndex].y + 1) - m_animationIndexRanges[m_currentAnimationIndex].x);
		}else{
			currentIndex = 0;
		}
		
		currentIndex += (int)m_animationIndexRanges[m_currentAnimationIndex].x;
		
		// Same frame as last time, so no material write is needed.
		if(lastFrameIndex == currentIndex){
			return;
		}
		
		lastFrameIndex = currentIndex;
		// A play is counted when the range's last frame is shown.
		if(currentIndex == (int)m_animationIndexRanges[m_currentAnimationIndex].y) {
			m_nTimes ++;
		}
		// After one play the animation stops and holds the range's last frame.
		if(m_bAnimateOnce) {
			if(m_nTimes >= 1) {
				enableAnimation = false;
				currentIndex = (int)m_animationIndexRanges[m_currentAnimationIndex].y;
			}
		}
		renderer.sharedMaterial.SetTextureOffset ("_MainTex", (Vector2)convertedOffsets[currentIndex]);
		renderer.sharedMaterial.SetTextureScale ("_MainTex", (Vector2)convertedSizes[currentIndex]);
	}
	
	/// <summary>
	/// Also sets lastFrameIndex, so the running animation skips this frame until its index changes.
	/// </summary>
	public void ChangeToImageIndex(int index){
		if(lastFrameIndex == index){
			return;
		}
		lastFrameIndex = index;
		
		renderer.sharedMaterial.SetTextureOffset ("_MainTex", (Vector2)convertedOffsets[index]);
		renderer.sharedMaterial.SetTextureScale ("_MainTex", (Vector2)convertedSizes[index]);
	}
	
	public void SetAnimationIndex(int index){
		// Indexes past the last range are ignored; the current range and its timer stay.
		if(index < m_animationIndexRanges.Length){
			m_currentAnimationIndex = index;
			m_timeForLastChange = Time.time;
			m_nTimes = 0;
		}
	}
}
