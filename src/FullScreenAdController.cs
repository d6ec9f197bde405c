/*
 * Shows a full-screen ad for a listed app. Run StartGettingAdsAndDisplay as a coroutine: it picks
 * image and app links, downloads and caches the image, then ShowAds slides the panel on screen.
 * While the ad shows, Update raycasts touches or clicks onto ButtonState components; releasing a
 * pressed button closes the ad and may open the app link.
 */
using UnityEngine;
using System.Collections;

public class FullScreenAdController : MonoBehaviour {
	public GameObject m_imageGO;
	public string m_imageRemoteLink = null, m_appRemoteLink = null;
	public bool m_bAdsDisplaying = false;
	

	// Use this for initialization
	void Start () {
		// Parked off screen at x = -100 until ShowAds moves it to x = 0.
		transform.position = new Vector3(-100.0f, transform.position.y, transform.position.z);
	}
	
	// Update is called once per frame
	void Update () {
        // Escape closes the ad even when none is showing.
        if (Input.GetKeyDown (KeyCode.Escape)) {
            ShowAds(false);
        } else if(m_bAdsDisplaying == true){
			HandleTouchActions();
		}
	}
	
	void HandleTouchActions(){
		// Mobile players read only the first touch; elsewhere the left mouse button stands in for
		// it.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer
                  || Application.platform == RuntimePlatform.WP8Player
            ) {
			// touch code goes here..
			#region Touches
			//for touch
			//TOUCH STARTED
			if (Input.touchCount > 0) {
				if (Input.GetTouch(0).phase == TouchPhase.Began) {
					TouchDownAt(Input.GetTouch(0).position);
				}
			}
			
			//TOUCH ENDED
			if (Input.touchCount > 0) {
				if (Input.GetTouch(0).phase == TouchPhase.Ended ) {
					TouchUpAt(Input.GetTouch(0).position);
				}
			}
			
			//TOUCH CANCELLED
			if(Input.touchCount > 0){
				if(Input.GetTouch(0).phase == TouchPhase.Canceled){
					TouchCanceled(Input.GetTouch(0).position);
				}
			}
			#endregion
			
		} else {
			#region Simulator
			//for mouse clicks to simulate in editor
			if(Input.GetMouseButtonDown(0)){
				TouchDownAt(Input.mousePosition);
			}
			if(Input.GetMouseButtonUp(0)){
				TouchUpAt(Input.mousePosition);
			}
			#endregion
		}
	}
	
	void TouchDownAt(Vector3 position){
		Ray touchRay = Camera.main.ScreenPointToRay(position);
		RaycastHit hitinfo;
		
		// Only objects tagged Button within 1000 units of the main camera are pressed.
		if(Physics.Raycast(touchRay, out hitinfo, 1000.0f)){
			if(hitinfo.transform.tag == "Button"){
				ButtonState bs = hitinfo.transform.GetComponent<ButtonState>();
				bs.TouchDown();
			}
		}
	}

	void TouchUpAt(Vector3 position){
		Ray touchRay = Camera.main.ScreenPointToRay(position);
		RaycastHit hitinfo;
		
		if(Physics.Raycast(touchRay, out hitinfo, 1000.0f)){
			if(hitinfo.transform.tag == "Button"){
				ButtonState bs = hitinfo.transform.GetComponent<ButtonState>();
				// Acts only on a button still marked pressed from TouchDownAt.
				if(bs.m_bPressed == true){
					// Once this static flag is set, later StartGettingAdsAndDisplay calls do
					// nothing, so one dismissal ends further ads.
					m_bAdsDisplayed = true;
					ShowAds(false);
					if((hitinfo.transform.name == "FullScreenAdImageButton")){
						//open app link
						Utilities.OpenURL(m_appRemoteLink);
					}
				}
			}
		}
		
		// All buttons are released, so a button pressed and then dragged off still returns to its
		// idle texture.
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		for(int i = 0 ; i < buttons.Length ; i ++){
			ButtonState bs = buttons[i].GetComponent<ButtonState>();
			if(bs != null){
				bs.TouchUp();
			}
		}
	}
	
	void TouchCanceled(Vector3 position){
		GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
		for(int i = 0 ; i < buttons.Length ; i ++){
			ButtonState bs = buttons[i].GetComponent<ButtonState>();
			if(bs != null){
				bs.TouchUp();
			}
		}
	}

	
	public static bool m_bAdsDisplayed = false;
	/// <summary>
	/// Shows the ad only if the chosen image link is longer than 10 characters and any needed
	/// download succeeds within 10 seconds.
	/// </summary>
	public IEnumerator StartGettingAdsAndDisplay () {
		if (m_bAdsDisplayed == false) {
			GetValuesForFullScreenAds ();
			#region downloading image for ads
			if (m_imageRemoteLink != null && m_imageRemoteLink.Length > 10) {
				// m_texture is static, so the image is reused by later calls for the same link.
				if(m_texture == null || m_textureLink != m_imageRemoteLink){
					WWW www = new WWW (m_imageRemoteLink);
					
					float elapsedTime = 0.0f;
					while (!www.isDone) {
						elapsedTime += Time.deltaTime;
						if (elapsedTime >= 10.0f) break;
						yield return null;
					}
					
					// On timeout or error it logs and stops without showing the ad or changing the
					// cached texture.
					if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
						Debug.LogError(string.Format("Fail Whale!\n{0}", www.error));
						yield break;
					}
					
					
					// Assign downloaded image to sprite
					m_texture = www.texture;
					m_textureLink = m_imageRemoteLink;
				}
				if (m_texture != null) {
					m_imageGO.renderer.material.mainTexture = m_texture;
					// Both textures are set to the ad image so pressing it shows no other picture.
					m_imageGO.GetComponent<ButtonState>().m_texture1 = m_texture;
					m_imageGO.GetComponent<ButtonState>().m_texture2 = m_texture;
					
				}
				ShowAds (true);
			}
			#endregion
		}
	}
	
	/// <summary>
	/// Also hides the menu ad bar while the ad shows and restores it when the ad closes.
	/// </summary>
	public void ShowAds(bool bShow) {
		m_bAdsDisplaying = bShow;
		if(bShow == true) {
            GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>().ShowAdsBar(false);
			transform.position = new Vector3(0, transform.position.y, transform.position.z);
		} else {
            GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>().ShowAdsBar(true);
			transform.position = new Vector3(-100.0f, transform.position.y, transform.position.z);
		}
	}
	
	static Texture2D m_texture = null;
	static string m_textureLink = null;
	/// <summary>
	/// An app qualifies when its image link is longer than 10 characters; if the list is empty or
	/// none qualify, the links keep their earlier values.
	/// </summary>
	void GetValuesForFullScreenAds() {
		if (TGAds.SharedTGAds ().m_listedApps.Count > 0) {
			// Values 0 to 3 (four chances in six) take the first qualifying app; 4 or 5 pick one
			// at random.
			int num = Random.Range (0, 6);
			if (num <= 3) {
				// Take the first app that has a full screen ad image.
				for (int i = 0; i < TGAds.SharedTGAds().m_listedApps.Count; i ++) {
					TGApp app = (TGApp) TGAds.SharedTGAds().m_listedApps[i];
					if (app.m_FullScreenAdImageLink != null && app.m_FullScreenAdImageLink.Length > 10) {
						m_imageRemoteLink = app.m_FullScreenAdImageLink;
						m_appRemoteLink = app.m_applink;
						break;
					}
				}
			} else {
				// Pick up a random element. Ignore 0th element.
				ArrayList list = new ArrayList();
				// Index 0 is skipped here and used only as a fallback below.
				for(int i = 1; i < TGAds.SharedTGAds().m_listedApps.Count; i ++) {
					TGApp app = (TGApp) TGAds.SharedTGAds().m_listedApps[i];
					if (app.m_FullScreenAdImageLink != null && app.m_FullScreenAdImageLink.Length > 10) {
						list.Add(app);
					}
				}
				
				bool isSet = false;
				if (list.Count > 0) {
					// The upper bound is inclusive, so with three collected apps the index is 0, 1
					// or 2.
					int randomIndex = TGUnityUtilities.RandomNumber(0, list.Count - 1);
					TGApp app = (TGApp) list[randomIndex];
					m_imageRemoteLink = app.m_FullScreenAdImageLink;
					m_appRemoteLink = app.m_applink;
					isSet = true;
				}
				
				if (isSet == false) {
					TGApp app = (TGApp) TGAds.SharedTGAds().m_listedApps[0];
					if (app.m_FullScreenAdImageLink != null && app.m_FullScreenAdImageLink.Length > 10) {
						m_imageRemoteLink = app.m_FullScreenAdImageLink;
						m_appRemoteLink = app.m_applink;
						isSet = true;
					}
				}
			}
		}
	}
}
