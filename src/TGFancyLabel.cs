using UnityEngine;

/// <summary>
/// Score label: a shadowed text mesh that shows a number.
/// </summary>
public class TGFancyLabel : ShadowedTextMesh {
	
	public void SetNumber(int number){
		SetText(number.ToString());
	}
}
