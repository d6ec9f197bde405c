using UnityEngine;
using System;
using System.Collections.Generic;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Drives one round: recycles a fixed pool of players, scores landings, moves the touched platform
/// and opens the pause, rating and game-over screens.
/// </summary>
public class GameController : MonoBehaviour, LevelInfo{
		
	public AudioClip m_buttonAudioClip;		// sound to play button touch
	public AudioClip m_landedAudioClip;		// sound to play when object is landed
	public AudioClip m_hitAudioClip;		// sound to play when object hits a platform
	public GameObject m_ratingScreenPrefab;	// reference to rating screen instance
	public GameObject m_ratingScreenWithoutAdsPrefab;	// reference to rating screen instance
	public GameObject m_pauseScreenPrefab;	// reference to the pause screen instance
	public GameObject[] m_platforms;		// set of platforms available on screen
	public GameObject[] m_players;			// container of all player instances
	public float m_velocityY;				// velocity along Y axis to apply every 2 seconds
	public TGFancyLabel m_scoreLabel;		// reference to score label

	/// <summary>
	/// Also used as the landing line: a player scores once its y drops below the negative of this
	/// value, so 4.3 means below -4.3.
	/// </summary>
	public float m_playerCreationY = 4.3f;	// player created at y (screen dependant)
	/// <summary>
	/// Also the left clamp for a dragged platform, so platforms stay inside the same span players
	/// spawn in.
	/// </summary>
	public float m_playerCreationMinX = -4.3f;	// player created at a random x between MinX
	public float m_playerCreationMaxX = 4.3f;	// player created at a random x between MaxX

	List<GameObject> m_playersInGame = new List<GameObject>();	// players currently in game
	List<GameObject> m_playersNotInGame = new List<GameObject>();	// players queued to fall in game
	
	bool m_bPause = false;							// check if game is paused

	bool m_bGameOver = false;						// final state
	
	bool m_bMouseTracking = false;					// used to detect mouse events on desktop
	
	GameObject m_movingPlatform = null;				// platform moving at a time

	Vector3 m_movingPlatformPreviousPosition = Vector3.zero;
	Vector3 m_movingPlatformTouchDisplacement = Vector3.zero;
	
	int m_score = 0;
	
	public GameObject m_gameOverScreenPrefab;
	public GameObject m_hitParticleEffect;
    public GameObject m_reachedParticleEffect;

    public AudioClip m_gameOverAudioClip;
    public AudioClip m_swapLogAudioClip;
	
	void Start () {

        Utilities.EnablePlusOneButton(false, 6, 10, 800, 1);
		
		m_scoreLabel.SetNumber (m_score);
		
		for(int i=0; i < m_players.Length; i++){
			
			GameObject player = m_players[i];
			player.rigidbody.isKinematic = true;
			player.SetActive(false);
			m_playersNotInGame.Add(player);
		}
		
		// First player after 2 seconds, then one every 5.5 seconds; calls made while paused, after
		// game over or with an empty queue are skipped, not deferred.
		InvokeRepeating("AddPlayer", 2.0f, 5.5f);

        WorkOnBackgroundSounds();
	}
	
	/// <summary>
	/// Takes the player at the head of the waiting queue and drops it from a random x across the
	/// spawn span at the fixed downward speed.
	/// </summary>
	void AddPlayer(){
		if(m_bPause || m_bGameOver)
			return;
		
		if(m_playersNotInGame.Count == 0)
			return;
		
		// The list works as a FIFO queue: index 0 out here, landed players appended at the end in
		// Update.
		GameObject player = m_playersNotInGame[0];
		
		player.transform.position = new Vector3(UnityEngine.Random.Range(m_playerCreationMinX, m_playerCreationMaxX), m_playerCreationY, -0.1f);
		player.transform.rotation = Quaternion.identity;
		// Physics must be switched on before velocity is set, since the body stays kinematic while
		// queued.
		player.rigidbody.isKinematic = false;
		player.rigidbody.velocity = new Vector3(0.0f, -m_velocityY, 0.0f);
		player.rigidbody.angularVelocity = Vector3.zero;
		player.SetActive(true);
		
		m_playersNotInGame.RemoveAt(0);
		m_playersInGame.Add(player);
	}
	
	// Called by player when it collides with platform
	public void PlayerCollidedWithPlatform(GameObject player, ContactPoint hitPosition){
		// We have a game over situation

        GameObject hit = (GameObject)GameObject.Instantiate(m_hitParticleEffect, hitPosition.point, m_hitParticleEffect.transform.rotation);
        GameObject.Destroy(hit, 2.0f);

        if (SoundManager.IsSoundEnabled() && !m_bGameOver) AudioSource.PlayClipAtPoint(m_hitAudioClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));

        player.rigidbody.useGravity = true;
        m_playersInGame.Remove(player);	// a hit player falling past the landing line is no landing

        if (m_bGameOver)
            return;

	        // The 0.8 s delay lets the hit effect and fall play before the screen; ShowGameOver
	        // also guards against a second scheduled call.
	        Invoke("ShowGameOver", 0.8f);
	}

	void ShowGameOver(){

		if(m_bGameOver)
			return;
		
		m_bGameOver = true;

        if (SoundManager.IsSoundEnabled()) AudioSource.PlayClipAtPoint(m_gameOverAudioClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));

        // "Score" is stored for the game-over screen to read, since that screen is a separate
        // object with no link back to this one.
        PlayerPrefs.SetInt("Score", m_score);
        int highScore = PlayerPrefs.GetInt("HighScore", 0);

        if (m_score > highScore)
        {
            PlayerPrefs.SetInt("HighScore", m_score);
            // Read and cleared by the game-over screen so the celebration runs once per new best.
            PlayerPrefs.SetBool("ShowHighCelebration", true);
        }
        PlayerPrefs.Flush();

		// We need to show game over label
		Vector3 gameOverScreenPosition = m_gameOverScreenPrefab.transform.position;
		// Pulled forward in z so the screen sits in front of the play field.
		gameOverScreenPosition.z = -4.0f;
		Instantiate(m_gameOverScreenPrefab, gameOverScreenPosition, m_gameOverScreenPrefab.transform.rotation);

	}
	
	void Update () {
		
		if(m_bPause || m_bGameOver)
			return;

		// Back or menu key pauses the game and opens a rating screen; the variant with ads is used
		// only when the ad list has entries.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)){
			
			m_bPause = true;

            if (TGAds.SharedTGAds().m_apps.Count > 0)
            {
                Instantiate(m_ratingScreenPrefab, m_ratingScreenPrefab.transform.position, m_ratingScreenPrefab.transform.rotation);
            }
            else
            {
                Instantiate(m_ratingScreenWithoutAdsPrefab, m_ratingScreenWithoutAdsPrefab.transform.position, m_ratingScreenWithoutAdsPrefab.transform.rotation);
            }
			
			return;
		}
		
		HandleTouchActions();
		
		// Only the oldest player is checked, so one landing is scored per frame, in spawn order.
		if(m_playersInGame.Count > 0){
			
			// Get first player and check it's position
			
			GameObject player = m_playersInGame[0];
			
			// A player that has fallen below the landing line is treated as a safe landing, scored
			// and returned to the waiting queue.
			if(player.transform.position.y < -m_playerCreationY){
				// landed well


                GameObject hit = (GameObject)GameObject.Instantiate(m_reachedParticleEffect, player.transform.position, m_reachedParticleEffect.transform.rotation);
                GameObject.Destroy(hit, 3.0f);

                if (SoundManager.IsSoundEnabled() && !m_bGameOver) AudioSource.PlayClipAtPoint(m_landedAudioClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));
				
				// Made kinematic again before being queued so it does not fall while inactive.
				player.rigidbody.isKinematic = true;
				player.SetActive(false);
				
				m_playersInGame.RemoveAt(0);
				m_playersNotInGame.Add(player);
				
				m_score++;
				m_scoreLabel.SetNumber (m_score);
			}
		}
	}
	
	void HandleTouchActions(){
		// Only the first touch is read; other fingers are ignored.
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player){
			if(Input.touchCount > 0){
				
				if(Input.GetTouch(0).phase == TouchPhase.Began){
					TouchDownAt(Input.GetTouch(0).position);
				} else if(Input.GetTouch(0).phase == TouchPhase.Moved){
					TouchMovedAt(Input.GetTouch(0).position);
				} else if(Input.GetTouch(0).phase == TouchPhase.Ended){
					TouchUpAt(Input.GetTouch(0).position);
				} else if(Input.GetTouch(0).phase == TouchPhase.Canceled){
					TouchCanceled(Input.GetTouch(0).position);
				}
			}
		} else {
			
			// For Web or Desktop testing
			if(Input.GetMouseButtonDown(0) && !m_bMouseTracking){
				TouchDownAt(Input.mousePosition);
				m_bMouseTracking = true;
			} else if(Input.GetMouseButtonUp(0)){
				TouchUpAt(Input.mousePosition);
				m_bMouseTracking = false;
			} else if(m_bMouseTracking){
				TouchMovedAt(Input.mousePosition);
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
			} else if(hit.transform.tag == "PlatformCube"){
				
				// track the platform
				m_movingPlatform = hit.transform.parent.gameObject;
				
				m_movingPlatformPreviousPosition = m_movingPlatform.transform.position;
				// Keeps the x offset between the platform centre and the grab point so the
				// platform does not jump under the finger. Example: centre at 1.0, grabbed at 1.5,
				// offset -0.5.
				m_movingPlatformTouchDisplacement.x = m_movingPlatformPreviousPosition.x - hit.point.x;
				m_movingPlatformTouchDisplacement.y = 0.0f;
			}
		}
	}
	
	void TouchMovedAt(Vector3 position){
		if(m_movingPlatform != null){
			
			Vector3 touchPosition = Camera.main.ScreenToWorldPoint(position);
			// Only x follows the touch; y and z stay where the platform already is.
			m_movingPlatform.transform.position = new Vector3(touchPosition.x + m_movingPlatformTouchDisplacement.x, m_movingPlatform.transform.position.y, m_movingPlatform.transform.position.z);
			
			// Clamped to the spawn span, so a platform can never leave the range players fall
			// through.
			if(m_movingPlatform.transform.position.x < m_playerCreationMinX){
				m_movingPlatform.transform.position = new Vector3(m_playerCreationMinX, m_movingPlatform.transform.position.y, m_movingPlatform.transform.position.z);
			} else if(m_movingPlatform.transform.position.x > m_playerCreationMaxX){
				m_movingPlatform.transform.position = new Vector3(m_playerCreationMaxX, m_movingPlatform.transform.position.y, m_movingPlatform.transform.position.z);				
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
				
					if(hit.transform.name == "PauseButton"){
					
						// We have pause game
						m_bPause = true;
						
						Instantiate(m_pauseScreenPrefab, m_pauseScreenPrefab.transform.position, m_pauseScreenPrefab.transform.rotation);								
					}				
				}
			}
		}			

		// Drag ends on any release, on a button or not; the sound plays only if a platform was
		// being held.
		if(m_movingPlatform){
            if (SoundManager.IsSoundEnabled()) AudioSource.PlayClipAtPoint(m_swapLogAudioClip, new Vector3(0.0f, 0.0f, Camera.main.transform.position.z));
            m_movingPlatform = null;
        }
		
		// Every button is released on touch up, so a press that slid off its button never stays
		// pressed.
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
		if(m_movingPlatform){
			m_movingPlatform = null;
		}
		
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

    public string GetAsString()
    {
        return string.Empty;
    }

    /// <summary>
    /// Called by overlay screens when they close to resume spawning, scoring and input.
    /// </summary>
    public void ContinueFromPausedState()
    {
        m_bPause = false;
    }

    public void WorkOnBackgroundSounds()
    {
        if (SoundManager.IsSoundEnabled())
            audio.Play();
        else
            audio.Stop();
    }
	public void OnApplicationQuit(){
		Utilities.EndSessionLog();
	}
}
