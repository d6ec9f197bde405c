using UnityEngine;

/// <summary>
/// On a falling player: reports a hit on a platform to the game controller.
/// </summary>
public class PlayerController : MonoBehaviour {
	
	void OnCollisionEnter(Collision collision){
		if(collision.gameObject.tag == "PlatformCube"){
			GameObject gameController = GameObject.FindGameObjectWithTag("GameController");
			gameController.GetComponent<GameController>().PlayerCollidedWithPlatform(gameObject, collision.contacts[0]);
		}
	}
}
