using UnityEngine;

public class LeaderboardController : MonoBehaviour {
	
	bool m_bPause = false;							// check if leaderboard is paused
	
	public void ContinueFromPausedState(){
		m_bPause = false;
	}
}
