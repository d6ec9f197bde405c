/*
 * Runs the game-over screen. It shows the score and best score that GameController.ShowGameOver
 * saved in PlayerPrefs. It turns button releases into scene loads, sharing, rating or an
 * occasional interstitial ad. A button acts only if its ButtonState is still pressed when
 * released, and every release or cancel then clears all Button-tagged objects.
 */
using UnityEngine;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class GameOverScreenController : MonoBehaviour {
	
	public AudioClip m_buttonAudioClip;		// sound to play button touch
	
	public TGFancyLabel m_scoreLabel;
	public TGFancyLabel m_bestScoreLabel;
	
	
	/// <summary>
	/// Static, so the count carries over each time a new game-over screen is loaded;
	/// ShowInterstitialAds uses it to pace ads across Retry and Menu taps.
	/// </summary>
	static int m_adsCounter = 0;
	void Start () {

        // The labels are filled 0.2 seconds after Start rather than at once, from the Score and
        // HighScore keys GameController writes and flushes before it creates this screen.
        Invoke("SetValues", 0.2f);

        if (PlayerPrefs.GetBool("ShowHighCelebration", false))
        {
            CelebrateHighScore();
            // Cleared and flushed at once so the celebration runs only for the game that set the
            // new best, not for later, lower scores.
            PlayerPrefs.SetBool("ShowHighCelebration", false);
            PlayerPrefs.Flush();
        }
	}
	
    void SetValues()
    {
        m_scoreLabel.SetNumber(PlayerPrefs.GetInt("Score", 0));
        m_bestScoreLabel.SetNumber(PlayerPrefs.GetInt("HighScore", 0));
    }

	void CelebrateHighScore(){		
		
	}
	
	void Update () {
		
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)){				
			
			Application.LoadLevel("GamePlay");
			
			return;
		}
		
		HandleTouchActions();
	}
	
	void HandleTouchActions(){
		// Phases are tested with separate ifs, but a touch has one phase per frame, so at most one
		// handler runs; in the mouse branch a press and release in the same frame run both.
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

    private void ShowInterstitialAds()
    {
        m_adsCounter++;
        // The counter goes 1 then 2: the second call shows the ad and resets to 0, so calls 2, 4,
        // 6 and so on each show one.
        if (m_adsCounter >= 2)
        {
            m_adsCounter = 0;
            AdsPlugin.Instance.ShowInterstitial();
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
					if(hit.transform.name == "RetryButton"){

                        ShowInterstitialAds();
						Application.LoadLevel("GamePlay");
						
					} else if(hit.transform.name == "ShareButton"){					

                        Utilities.Share("Adventurous challenge  with Warrior Ninja : ");
						
					} else if(hit.transform.name == "MenuButton"){

                        ShowInterstitialAds();
						Application.LoadLevel("Menu");
						
					} else if(hit.transform.name == "RateButton"){
                        Utilities.GotoRating();
					}
				}
			}
		}
		
		// Runs whether or not a button was hit, so a press that slid off its button is still
		// released.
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
