/*
 * Same press and release texture swapping as ButtonState, but SetState switches textures whether
 * or not the button is a toggle.
 */
using UnityEngine;

public class RatingButtonState : MonoBehaviour {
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
    
    /// <summary>
    /// Toggle buttons keep their state texture on release; others return to the idle texture if one
    /// is set.
    /// </summary>
    public void TouchUp(){
        if(m_isToggle == false){
            if(m_texture1 != null){
                gameObject.renderer.sharedMaterial.mainTexture = m_texture1;
            }
        }
        
        m_bPressed = false;
    }
    
    /// <summary>
    /// State 1 shows the first texture; any other value shows the second.
    /// </summary>
    public void SetState(int state){
		m_state = state;	// Not isToggle but to change state.
		if(m_state == 1){
			gameObject.renderer.sharedMaterial.mainTexture = m_texture1;
		}else{
			gameObject.renderer.sharedMaterial.mainTexture = m_texture2;
		}
    }
}
