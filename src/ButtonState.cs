/*
 * Swaps a button between idle and pressed textures on touch, or, for toggles, between two state
 * textures. Changes go to the shared material, so every object using it changes too.
 */
using UnityEngine;

public class ButtonState : MonoBehaviour {
	public bool m_bPressed = false;
	public Texture2D m_texture1, m_texture2;
	public bool m_isToggle = false;		
	public int m_state = 1;

	void Awake(){
		if(m_texture1 != null){
			gameObject.renderer.sharedMaterial.mainTexture = m_texture1;
		}
	}
	
	public void TouchDown(){
		m_bPressed = true;
		if(m_isToggle == false && m_texture2 != null){
			gameObject.renderer.sharedMaterial.mainTexture = m_texture2;
		}
	}
	
	public void TouchUp(){
		if(m_isToggle == false){
			if(m_texture1 != null){
				gameObject.renderer.sharedMaterial.mainTexture = m_texture1;
			}
		}
		
		m_bPressed = false;
	}
	
	/// <summary>
	/// Only toggle buttons react; state 1 shows the first texture, any other value the second.
	/// </summary>
	public void SetState(int state){
		
		if(m_isToggle == true){
			m_state = state;
			if(m_state == 1){
				gameObject.renderer.sharedMaterial.mainTexture = m_texture1;
			}else{
				gameObject.renderer.sharedMaterial.mainTexture = m_texture2;
			}
		}
	}
}
