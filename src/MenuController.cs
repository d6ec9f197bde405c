using UnityEngine;

/// <summary>
/// Menu: starts the ad download and the full-screen ad, shows or hides the ads bar, and handles the
/// play, help, sound and ads bar buttons and the back key.
/// </summary>
public class MenuController : MonoBehaviour {
	
	public AudioClip m_buttonAudioClip;		// sound to play button touch
	public GameObject m_ratingScreenPrefab;	// reference to rating screen instance
	public GameObject m_ratingScreenWithoutAdsPrefab;	// reference to rating screen instance
	public GameObject m_helpScreenPrefab;	// reference to the help screen instance
	public TGAdsBarController m_adsBarController;
	public FullScreenAdController m_fullScreenAdController;
	public ButtonState m_soundButton;
	
	bool m_bPause = false;							// check if menu is paused
	
	void Start () {
		
		m_soundButton.SetState(SoundManager.IsSoundEnabled() ? 1 : 2);
		
		// Ads loaded on an earlier visit don't activate the ads bar again, so the full-screen ad is
		// started here.
		if(TGAds.SharedTGAds().m_bAdsReady){
			StartCoroutine(m_fullScreenAdController.StartGettingAdsAndDisplay());
		}
		
		StartCoroutine(TGAds.SharedTGAds().DownloadAdsData());
	}
	
	public void ShowAdsBar(bool bShow){
		m_adsBarController.m_adsBar.SetActive(bShow);
	}
	
	// Called by TGAds once the first app's icon is downloaded.
	public void ActivateAdsBar(){
		ShowAdsBar(true);
		StartCoroutine(m_fullScreenAdController.StartGettingAdsAndDisplay());
	}
	
	public void ContinueFromPausedState(){
		m_bPause = false;
	}
	
	void Update () {
		
		if(m_bPause)
			return;
		
		// Back or menu key pauses the menu and opens a rating screen; the variant with ads is used
		// only when the ad list has entries.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)){
			
			m_bPause = true;
			
			if(TGAds.SharedTGAds().m_apps.Count > 0){
				Instantiate(m_ratingScreenPrefab, m_ratingScreenPrefab.transform.position, m_ratingScreenPrefab.transform.rotation);
			} else {
				Instantiate(m_ratingScreenWithoutAdsPrefab, m_ratingScreenWithoutAdsPrefab.transform.position, m_ratingScreenWithoutAdsPrefab.transform.rotation);
			}
			
			return;
		}
		
		HandleTouchActions();
	}
	
	void HandleTouchActions(){
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player){
			if(Input.touchCount > 0){
				
				if(Input.GetTouch(0).phase == TouchPhase.Began){
					TouchDownAt(Input.GetTouch(0).position);
				}
				
				if(Input.GetTouch(0).phase == TouchPhase.Ended){
					TouchUpAt(Input.GetTouch(0).position);
				}
				
				if(Input.GetTouch(0).phase == TouchPhase.Canceled){
					TouchCanceled(Input.GetTouch(0).position);
				}
			}
		} else {
			
			// For Web or Desktop testing
			if(Input.GetMouseButtonDown(0)){
				TouchDownAt(Input.mousePosition);
			}
			if(Input.GetMouseButtonUp(0)){
				TouchUpAt(Input.mousePosition);
			}
		}
	}
	
	void TouchDownAt(Vector3 position){
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		
		// we test front faces
		if(Physics.Raycast(ray, out hit, 1000.0f)){
			if(hit.transform.tag == "Button"){
				// we have hit a button
				ButtonState button = hit.transform.GetComponent<ButtonState>();
				button.TouchDown();
				if (SoundManager.IsSoundEnabled()) AudioSource.PlayClipAtPoint(m_buttonAudioClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));
			}
		}
	}
	
	void TouchUpAt(Vector3 position){
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		
		// we test front faces
		if(Physics.Raycast(ray, out hit, 1000.0f)){
			if(hit.transform.tag == "Button"){
				// we have hit a button
				ButtonState button = hit.transform.GetComponent<ButtonState>();
				
				// check if we have really intended to touch up at button or just ended up here
				if(button.m_bPressed){ // we have intended to come up here
					if(hit.transform.name == "PlayButton"){
						
						Application.LoadLevel("GamePlay");
						
					} else if(hit.transform.name == "HelpButton"){
						
						m_bPause = true;
						
						Instantiate(m_helpScreenPrefab, m_helpScreenPrefab.transform.position, m_helpScreenPrefab.transform.rotation);
						
					} else if(hit.transform.name == "SoundButton"){
						
						SoundManager.SetSoundEnabled(!SoundManager.IsSoundEnabled());
						button.SetState(SoundManager.IsSoundEnabled() ? 1 : 2);
						
					} else if(hit.transform.name.StartsWith("AppImage")){
						
						m_adsBarController.TappedOnButton(hit.transform.name);
					}
				}
			}
		}
		
		TouchCanceled(position);
	}
	
	// Every button is released, so a press that slid off its button never stays pressed.
	void TouchCanceled(Vector3 position){
		GameObject[] buttonsArray = GameObject.FindGameObjectsWithTag("Button");
		for (int i = 0; i < buttonsArray.Length; ++i )
		{
			ButtonState button = buttonsArray[i].GetComponent<ButtonState>();
			if (button != null)
			{
				button.TouchUp();
			}
		}
	}
}
