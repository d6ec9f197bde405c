/*
 * Keeps a front text mesh and its shadow showing the same string.
 */
using UnityEngine;

public class ShadowedTextMesh : MonoBehaviour {
	public TextMesh m_frontTextMesh, m_shadowTextMesh;
	
	public void SetText(string text){
		m_frontTextMesh.text = text;
		m_shadowTextMesh.text = text;
	}
}
