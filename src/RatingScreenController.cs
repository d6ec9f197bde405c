/*
 * Drives a pause-style rating screen that shows featured apps, in random order, from the shared
 * TGAds list and handles its buttons. Update polls CheckAndUpdateApps. At most every 0.1 s, that
 * method refills the app slots whenever TGAds holds more apps than at the last fill, and it keeps
 * doing so until every slot has an image. HandleTouchActions routes input to TouchDownAt,
 * TouchUpAt and TouchCanceled, which raycast against objects tagged Button and drive their
 * RatingButtonState. Leaving by Escape, Cancel or Review resumes whichever tagged game, menu and
 * leaderboard controllers exist, then destroys this object.
 */
using UnityEngine;
using System.Collections;

public class RatingScreenController : MonoBehaviour {
	public GameObject[] m_AppGOs;
	/// <summary>
	/// Copy of m_AppGOs, indexed in parallel with m_allButtonImages and m_appInfos; Start gives all
	/// three one entry per slot.
	/// </summary>
	private ArrayList m_AppGOsList = new ArrayList();
	/// <summary>
	/// Boxed ints per slot: 1 once the slot shows an app image, 0 otherwise; the fill counts as
	/// finished only when no 0 remains.
	/// </summary>
	private ArrayList m_allButtonImages = new ArrayList();
	/// <summary>
	/// App shown in each slot; it starts as an empty TGApp whose null m_applink makes tapping an
	/// unfilled slot do nothing.
	/// </summary>
	private ArrayList m_appInfos = new ArrayList();
	
	/// <summary>
	/// Countdown to the next refill attempt; starting at 0 lets the first call, from Start, run
	/// immediately.
	/// </summary>
	private float m_timeToCheckForAds;
	private float m_durationToCheckAds = 0.1f;
	private bool m_bPopulated = false;
	private int m_nLoadedApps = 0;	// apps loaded when the buttons were last filled
	
	void Start () {
		for (int i = 0; i < m_AppGOs.Length; i++)
		{
			m_AppGOsList.Add(m_AppGOs[i]);
		}
 
		for (int i = 0; i < m_AppGOsList.Count; i++)
		{
			GameObject appGO = m_AppGOsList[i] as GameObject;
			RatingScreenFeaturedApp ratingApp = appGO.GetComponent<RatingScreenFeaturedApp>();
			// Texts are blanked so a slot shows nothing until an app is assigned to it.
			ratingApp.m_appTitle1.text = string.Empty;
			ratingApp.m_appTitle2.text = string.Empty;
			ratingApp.m_appDescription1.text = string.Empty;
			ratingApp.m_appDescription2.text = string.Empty;
			m_allButtonImages.Add(0);
			m_appInfos.Add(new TGApp());
		}
		// Tries an immediate fill in case TGAds already has apps.
		CheckAndUpdateApps();
	}
	
	void CheckAndUpdateApps () {
		m_timeToCheckForAds -= Time.deltaTime;
		// When the countdown has run out it is reloaded with 0.1 s and the refill proceeds;
		// otherwise the call returns at once.
		if (m_timeToCheckForAds <= 0)
		{
			m_timeToCheckForAds = m_durationToCheckAds;
		}
		else
		{
			return;
		}
		// Refills only while some slot lacks an image and TGAds has gained apps since the last
		// fill; e.g. with 3 slots and 2 apps, slots 0 and 1 get 1, slot 2 stays 0, and nothing
		// reruns until a third app arrives.
		if (!m_bPopulated && TGAds.SharedTGAds().m_apps.Count > m_nLoadedApps && m_AppGOs.Length > 0)
		{
			m_nLoadedApps = TGAds.SharedTGAds().m_apps.Count;
			ArrayList tempApps = new ArrayList();
			// The shuffle works on a copy, so TGAds.m_apps keeps its own order.
			for (int i = 0; i < TGAds.SharedTGAds().m_apps.Count; i++)
			{
				tempApps.Add(TGAds.SharedTGAds().m_apps[i]);
			}

			ArrayList allTGApps = new ArrayList();
			// Moving one randomly picked element per pass until the copy is empty puts every app
			// into allTGApps exactly once.
			while ( tempApps.Count > 0 ) {
		        int r = TGUnityUtilities.RandomNumber(0,tempApps.Count-1);
				allTGApps.Add(tempApps[r]);
				tempApps.RemoveAt(r);
			}

			// Fills the smaller of app count and slot count; e.g. 5 apps and 3 slots fill slots 0
			// to 2.
			int loopCount = TGAds.SharedTGAds().m_apps.Count > m_AppGOsList.Count ? m_AppGOsList.Count : TGAds.SharedTGAds().m_apps.Count;
			int count = -1;
			foreach (TGApp app in allTGApps)
			{
				count++;
				if (count >= loopCount)
				{
					break;
				}
				GameObject button = m_AppGOsList[count] as GameObject;
				button.SetActive(true);
				RatingScreenFeaturedApp ratingApp = button.GetComponent<RatingScreenFeaturedApp>();
				if (app.m_imageTexture2D != null)
				{
					// The app image is set on a fresh copy of the button's current material, which
					// replaces the material on the renderer.
					Material mat = new Material(button.renderer.material);
					button.renderer.material = mat;
					button.renderer.material.mainTexture = app.m_imageTexture2D;
					m_allButtonImages[count] = 1;
				}
				else
				{
					button.renderer.material.mainTexture = null;
					m_allButtonImages[count] = 0;
				}
				string title = app.m_title;
				// Titles over 22 characters keep their first 20 plus "..", so a 25-character title
				// becomes 22 characters; titles of 21 or 22 characters pass unchanged.
				if (title.Length > 22)
				{
					title = title.Remove(20, title.Length-20);
					title += "..";
				}
				string description = app.m_description;
				// Descriptions get the same cut at 30: a 35-character text keeps 28 characters
				// plus "..".
				if (description.Length > 30)
				{
					description = description.Remove(28, description.Length-28);
					description += "..";
				}
				ratingApp.m_appTitle1.text = title;
				ratingApp.m_appTitle2.text = title;
				ratingApp.m_appDescription1.text = description;
				ratingApp.m_appDescription2.text = description;
				m_appInfos[count] = app;
			}
			
			// The screen is marked populated only when every slot holds an image, which stops all
			// later refills.
			bool done = true;
			for (int i = 0; i < m_allButtonImages.Count; i++)
			{
				if ((int)m_allButtonImages[i] == 0)
				{
					done = false;
					break;
				}
			}
			
			if (done)
			{
				m_bPopulated = true;
			}
		}
	}
	
	void Update () {
		CheckAndUpdateApps();
		// Escape closes the screen at once, resuming whichever of the tagged controllers exist.
		if (Input.GetKeyDown(KeyCode.Escape)) 
		{	
			// resume the controllers
			GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
			if (gameController)
			{
				gameController.GetComponent<GameController>().ContinueFromPausedState();
			}
			
			GameObject menuController = GameObject.FindGameObjectWithTag("MenuController");
			if (menuController)
			{
				menuController.GetComponent<MenuController>().ContinueFromPausedState();
			}
			
			GameObject leaderboardController = GameObject.FindGameObjectWithTag("LeaderboardController");
			if (leaderboardController)
			{
				leaderboardController.GetComponent<LeaderboardController>().ContinueFromPausedState();
			}
			
			// Destroyed without delay, unlike the 0.1 s delay used by the Cancel and Review
			// buttons.
			Object.DestroyObject(gameObject);
		}

		// Input is still handled on the frame that Escape destroys the object, because Unity
		// applies Destroy after the current update.
		HandleTouchActions();
	}
	
	void HandleTouchActions () {
		// On these mobile platforms only the first touch is read, and its phase is mapped to down,
		// up or cancel; elsewhere the left mouse button gives down and up, with no cancel.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WP8Player) 
		{
			if (Input.touchCount > 0 )
			{
				if( Input.GetTouch(0).phase == TouchPhase.Began )  {
					TouchDownAt(Input.GetTouch(0).position);
				}
			}
		 
			if (Input.touchCount > 0 )
			{
				if( Input.GetTouch(0).phase == TouchPhase.Ended )  {
					TouchUpAt(Input.GetTouch(0).position);
				}
			}
			
			if (Input.touchCount > 0 )
			{
				if( Input.GetTouch(0).phase == TouchPhase.Canceled )  {
					TouchCanceled(Input.GetTouch(0).position);
				}
			}
		}
		else 
		{
			if( Input.GetMouseButtonDown(0) )  {
				TouchDownAt( Input.mousePosition);
			}
						
			if ( Input.GetMouseButtonUp(0) ) {
				TouchUpAt(Input.mousePosition);
			}
		}
	}
	
	void TouchDownAt(Vector3 position) {
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		// Only objects tagged Button within 1000 units are pressed; a hit on any other object is
		// ignored.
		if( Physics.Raycast(ray,out hit,1000)
		    && hit.transform.tag == "Button") {
			RatingButtonState buttonState = hit.transform.GetComponent<RatingButtonState>();
			buttonState.TouchDown();
		}
	}
	
	void TouchUpAt(Vector3 position) {
		Ray ray = Camera.main.ScreenPointToRay(position);
		RaycastHit hit;
		if( Physics.Raycast(ray,out hit,1000)
		    && hit.transform.tag == "Button") {
			RatingButtonState buttonState = hit.transform.GetComponent<RatingButtonState>();

			// Actions run only when the hit button's RatingButtonState reports m_bPressed.
			if (buttonState.m_bPressed)
			{
				// actions
				if (hit.transform.name == "AppButton1")
				{
					TGApp app = m_appInfos[0] as TGApp;
					if (app.m_applink != null)
					{
						Utilities.OpenURL(app.m_applink);
					}
				}
				else if (hit.transform.name == "AppButton2")
				{
					TGApp app = m_appInfos[1] as TGApp;
					if (app.m_applink != null)
					{
						Utilities.OpenURL(app.m_applink);
					}
				}
				else if (hit.transform.name == "AppButton3")
				{
					TGApp app = m_appInfos[2] as TGApp;
					if (app.m_applink != null)
					{
						Utilities.OpenURL(app.m_applink);
					}
				}
				else if (hit.transform.name == "CancelButton")
				{
					// resume the controllers
					GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
					if (gameController)
					{
						gameController.GetComponent<GameController>().ContinueFromPausedState();
					}
					
					GameObject menuController = GameObject.FindGameObjectWithTag("MenuController");
					if (menuController)
					{
						menuController.GetComponent<MenuController>().ContinueFromPausedState();
					}
					
					GameObject leaderboardController = GameObject.FindGameObjectWithTag("LeaderboardController");
					if (leaderboardController)
					{
						leaderboardController.GetComponent<LeaderboardController>().ContinueFromPausedState();
					}
					
					// Cancel and Review return before the release loop below, so button states are
					// left as they are while the object is destroyed after 0.1 s.
					Object.DestroyObject(gameObject, 0.1f);
					return;
				}
				else if (hit.transform.name == "QuitButton")
				{
					Application.Quit();
					return;
				}
				else if (hit.transform.name == "ReviewButton")
				{
					// resume the controllers
					GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
					if (gameController)
					{
						gameController.GetComponent<GameController>().ContinueFromPausedState();
					}
					
					GameObject menuController = GameObject.FindGameObjectWithTag("MenuController");
					if (menuController)
					{
						menuController.GetComponent<MenuController>().ContinueFromPausedState();
					}
					
					GameObject leaderboardController = GameObject.FindGameObjectWithTag("LeaderboardController");
					if (leaderboardController)
					{
						leaderboardController.GetComponent<LeaderboardController>().ContinueFromPausedState();
					}
					
					Object.DestroyObject(gameObject, 0.1f);
					// Review also calls Utilities.GotoRating after scheduling destruction.
					Utilities.GotoRating();
					return;
				}
			}
		}

		// Every other release, including misses and app buttons, calls TouchUp on each tagged
		// object that has a RatingButtonState.
		GameObject[] allButtons = GameObject.FindGameObjectsWithTag("Button");
		foreach(GameObject button in allButtons)
		{
	        RatingButtonState buttonState = button.GetComponent<RatingButtonState>();
			if (buttonState != null)
			{
				buttonState.TouchUp();
			}
		}
	}
	
	void TouchCanceled(Vector3 position) {
		// Runs the same release loop as TouchUpAt but triggers no button action.
		GameObject[] allButtons = GameObject.FindGameObjectsWithTag("Button");
		foreach(GameObject button in allButtons)
		{
	        RatingButtonState buttonState = button.GetComponent<RatingButtonState>();
			if (buttonState != null)
			{
				buttonState.TouchUp();
			}
		}
	}
}
