/*
 * Fills a bar of app buttons and titles from the shared TGAds app list and opens an app's link
 * when its button is tapped. Start hides every button, and hides the whole bar while no apps are
 * loaded; TGAds then calls UpdateAds as each app image arrives. UpdateAds shuffles the apps into
 * at most one button each and stops refilling once every button shows an image. TappedOnButton
 * maps a hit object's name to a slot and opens that slot's link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TGAdsBarController : MonoBehaviour {

	public GameObject[] m_buttons;
	public TextMesh[] m_titles;
	public GameObject m_adsBar;
	private ArrayList m_allButtonImages = new ArrayList();
	private ArrayList m_appInfos = new ArrayList();
	private bool m_bPopulated = false;
	
	void Start () {
		for (int i = 0; i < m_buttons.Length; i++)
		{
			m_buttons[i].SetActive(false);
			// m_titles is indexed by button position, so it needs at least as many entries as
			// m_buttons.
			m_titles[i].text = string.Empty;
			m_allButtonImages.Add(0);
			// Empty placeholder apps keep TappedOnButton from opening anything for unfilled slots.
			m_appInfos.Add(new TGApp());
		}
		
		if (TGAds.SharedTGAds().m_apps.Count > 0)
		{
			UpdateAds();
		}
		else
		{
			m_adsBar.SetActive(false);
		}
	}
	
	public void UpdateAds () {
		// Reruns on every call until populated, each time reshuffling and reassigning the filled
		// buttons.
		if (!m_bPopulated && TGAds.SharedTGAds().m_apps.Count > 0)
		{
			try {
			ArrayList tempApps = new ArrayList();
			for (int i = 0; i < TGAds.SharedTGAds().m_apps.Count; i++)
			{
				tempApps.Add(TGAds.SharedTGAds().m_apps[i]);
			}
 
			ArrayList randomTGApps = new ArrayList();
			while ( tempApps.Count > 0 ) {
		        int r = TGUnityUtilities.RandomNumber(0,tempApps.Count-1);
				randomTGApps.Add(tempApps[r]);
				tempApps.RemoveAt(r);
			}
			
			int count = -1;
			int loopCount = TGAds.SharedTGAds().m_apps.Count > m_buttons.Length ? m_buttons.Length : TGAds.SharedTGAds().m_apps.Count;
			foreach (TGApp app in randomTGApps)
			{
				count++;
				if (count >= loopCount)
				{
					break;
				}
				GameObject button = m_buttons[count];
				button.SetActive(true);
				
				if (app.m_imageTexture2D != null)
				{
					Material mat = new Material(button.renderer.material);
					button.renderer.material = mat;
					button.renderer.material.mainTexture = app.m_imageTexture2D;
					button.GetComponent<ButtonState>().m_texture1 = app.m_imageTexture2D;
					button.GetComponent<ButtonState>().m_texture2 = app.m_imageTexture2D;
					m_allButtonImages[count]=1;
				}
				else
				{
					button.renderer.material.mainTexture = null;
					button.GetComponent<ButtonState>().m_texture1 = null;
					button.GetComponent<ButtonState>().m_texture2 = null;
					m_allButtonImages[count]=0;
				}
				string title = app.m_title;
				// Titles over 13 characters keep 11 plus "..", e.g. a 16-character title becomes
				// 13 characters.
				if (title.Length > 13)
				{
					title = title.Remove(11, title.Length-11);
					title += "..";
				}
				m_titles[count].text = title;
				m_appInfos[count] = app;
			}
			
			bool done = true;
			for (int i = 0; i < m_allButtonImages.Count; i++)
			{
				if ((int)m_allButtonImages[i] == 0)
				{
					done = false;
					break;
				}
			}
			
			if (done)
			{
				m_bPopulated = true;
			}
			} catch (Exception e) {
			 	Debug.Log("Exception happening" + e.Message);
			}
		}
	}
	
	public void TappedOnButton(string hitName)
	{
		int gotoApp = -1;
		// AppImage1 to AppImage9 map to slots 0 to 8, and other names do nothing; the slot must
		// exist in m_appInfos, which has one entry per button.
		if (hitName == "AppImage1")
		{
			gotoApp = 0;
		}
		else if (hitName == "AppImage2")
		{
			gotoApp = 1;
		}
		else if (hitName == "AppImage3")
		{
			gotoApp = 2;
		}
		else if (hitName == "AppImage4")
		{
			gotoApp = 3;
		}
		else if (hitName == "AppImage5")
		{
			gotoApp = 4;
		}
		else if (hitName == "AppImage6")
		{
			gotoApp = 5;
		}
		else if (hitName == "AppImage7")
		{
			gotoApp = 6;
		}
		else if (hitName == "AppImage8")
		{
			gotoApp = 7;
		}
		else if (hitName == "AppImage9")
		{
			gotoApp = 8;
		}
		
		if (gotoApp >= 0)
		{
			TGApp app = (TGApp)m_appInfos[gotoApp];
			if (app.m_applink != null)
			{
				Utilities.OpenURL(app.m_applink);
			}			
		}
	}
}
