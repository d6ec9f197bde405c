/*
 * Random integer helper with an inclusive upper bound.
 */
using UnityEngine;

public class TGUnityUtilities : MonoBehaviour {
	public static int RandomNumber(int min, int max) {
		int val = min;
		while(true) {
			// Integer Random.Range excludes its upper bound, hence max+1.
			val = Random.Range(min, max+1);
			if(val <= max)
				break;
		}
		return val;
	}
}
