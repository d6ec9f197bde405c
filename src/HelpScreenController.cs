/*
 * Runs the help overlay. When closed, it resumes whichever tagged GameController or MenuController
 * exists and then destroys itself. The Escape key closes it at once, and releasing a still-pressed
 * CloseButton closes it after 0.1 seconds. Touch and mouse input use the same press, release and
 * cancel pattern as the other screens.
 */
using UnityEngine;
using PreviewLabs;

public class HelpScreenController : MonoBehaviour {
	
	public AudioClip m_buttonAudioClip;		// sound to play button touch
	
	void Start () {

        Utilities.EnablePlusOneButton(false, 6, 0, 800, 1);
    }
	
	void Update () {
		
		if(Input.GetKeyDown(KeyCode.Escape)){
			// We have pressed go back button, so destroy this object instance now
			
			GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
			// Each lookup is null-checked, so the screen can close in a scene that holds only one
			// of the two controllers; GameController.ContinueFromPausedState just clears its pause
			// flag.
			if(gameController){
				gameController.GetComponent<GameController>().ContinueFromPausedState();
			}
			
			GameObject menuController = GameObject.FindGameObjectWithTag("MenuController");
			if(menuController){
				menuController.GetComponent<MenuController>().ContinueFromPausedState();
			}
			
			// Destroyed without delay, and the return keeps HandleTouchActions from running in
			// this frame.
			DestroyObject(gameObject);
			
			return;
		}
		
		HandleTouchActions();
	}
	
	void HandleTouchActions(){
		
		// On mobile only the first touch is read; phases are tested with separate ifs, but a touch
		// has one phase per frame, so at most one handler runs.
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
					if(hit.transform.name == "CloseButton"){
						// we have pressed close button
						
						GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
						if(gameController){
							gameController.GetComponent<GameController>().ContinueFromPausedState();
						}
						
						GameObject menuController = GameObject.FindGameObjectWithTag("MenuController");
						if(menuController){
							menuController.GetComponent<MenuController>().ContinueFromPausedState();
						}
						
						// The object lives 0.1 seconds more, and the return below skips the
						// TouchUp loop for this release.
						DestroyObject(gameObject, 0.1f);
						
						return;
					}
				}
			}
		}
		
		// Reached on every release except a closing one, so a press that moved off its button is
		// still cleared.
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
