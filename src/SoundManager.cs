/*
 * Caches the sound setting in a static int, where -1 means not yet read from the stored
 * SoundDisabled preference.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	private static int soundEnabled = -1;
	public static bool IsSoundEnabled(){
		if(soundEnabled == -1) {
			soundEnabled = PreviewLabs.PlayerPrefs.GetBool("SoundDisabled") ? 0 : 1;
		}
		return soundEnabled == 1 ? true : false;
	}
	
	public static void SetSoundEnabled(bool bEnabled) {
		soundEnabled = bEnabled ? 1 : 0;
		// Stored inverted, as disabled.
		PreviewLabs.PlayerPrefs.SetBool("SoundDisabled", !bEnabled);
		PreviewLabs.PlayerPrefs.Flush();
	
	}
}
