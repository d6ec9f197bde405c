/*
 * Fetches a JSON list of apps, filters it, downloads each app's image, and exposes the results
 * through one shared TGAds instance. DownloadAdsData is a coroutine: it parses the Data array into
 * m_listedApps, then loads the images in turn and appends each success to m_apps. Each success
 * refreshes any tagged ads bar, and the first success also asks the menu controller to activate
 * the bar. The rating screen and ads bar read m_apps to fill their buttons.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class TGApp
{
	public string m_pid;
	public string m_title;
	public string m_description;
	public string m_imageLink;
	public string m_applink;
	public string m_packagename;
	public Texture2D m_imageTexture2D;
	public string m_FullScreenAdImageLink;
}

public class TGAds {
	public bool m_bAdsReady = false;
	public ArrayList m_apps = new ArrayList();
	public ArrayList m_listedApps = new ArrayList();
	private bool m_adsBarActivated = false;
	
	private static TGAds m_ads = null;
    /// <summary>
    /// Creates the single instance lazily on first call; every caller shares its lists.
    /// </summary>
    public static TGAds SharedTGAds() {
		if (m_ads == null)
		{
			m_ads = new TGAds();
		}
		
		return m_ads;
	}
	
	private string m_getListUrl = "http://ads.example/android/index.php?method=getListForAndroidGoogleV2&appid=examplestudio.sampleapp";
	public IEnumerator DownloadAdsData () {
		// Once a non-empty response has been parsed, m_bAdsReady blocks further runs; a timeout,
		// an error or an empty response leaves it false, so a later call tries again.
		if (!m_bAdsReady && m_getListUrl!=null)
		{
			WWW wwwAdsList = new WWW(m_getListUrl);
			float elapsedTime = 0.0f;
			while (!wwwAdsList.isDone)
			{
				// Elapsed time is summed from frame deltas, one per yielded frame, and the request
				// is abandoned after 10 s.
				elapsedTime += Time.deltaTime;
				if (elapsedTime >= 10.0f)
				{
					break;
				}
				yield return null;	
			}
 
			if (!wwwAdsList.isDone || !string.IsNullOrEmpty(wwwAdsList.error))
			{
				Debug.LogError (string.Format("Fail Whale!\n{0}", wwwAdsList.error));
				yield break;
			}
			
			string response = wwwAdsList.text;
			if (response.Length>0)
			{
				// parse the response
				IDictionary search = (IDictionary)Json.Deserialize(response);
 
				// A missing Data key yields null, which skips the list but still marks ads ready.
				IList allApps = (IList)search["Data"];
				if (allApps != null)
				{
					m_apps.Clear();
					m_listedApps.Clear();
					// read all the apps
					for (int i=0; i<allApps.Count; i++)
					{
						IDictionary appInfo = (IDictionary)allApps[i];
						if (appInfo != null)
						{
							TGApp app = new TGApp();
							app.m_packagename = (string)appInfo["Package_Name"];
							// Apps matching this app's own package, or already installed, are
							// skipped.
							if (Utilities.GetPackageName() == app.m_packagename)
							{
								// do not add this app because it is the same as us
								continue;
							}
							
							if (Utilities.IsAppInstalled(app.m_packagename))
							{
								// is already installed
								continue;
							}
							
							app.m_pid = (string)appInfo["PID"];
							app.m_applink = (string)appInfo["ApplicationLink"];	
							app.m_FullScreenAdImageLink = (string)appInfo["FullScreenAdImageLink"];	
							app.m_title = (string)appInfo["Title"];	
							app.m_description = (string)appInfo["Message"];
							app.m_imageLink = (string)appInfo["ImageUrl"];	
							m_listedApps.Add(app);
						}
					}
	
					for (int i=0; i<m_listedApps.Count; i++)
					{
						TGApp app = (TGApp)m_listedApps[i];
						WWW wwwImage = new WWW(app.m_imageLink);
						elapsedTime = 0.0f;
						// Images load one after another with a 3 s limit each; a failed or slow
						// image keeps its app out of m_apps, though the app stays in m_listedApps.
						while (!wwwImage.isDone)
						{
							elapsedTime += Time.deltaTime;
							if (elapsedTime >= 3.0f)
							{
								//failed image
								break;
							}
							yield return null;	
						}
						if (!wwwImage.isDone || !string.IsNullOrEmpty(wwwImage.error))
						{
							continue;
						}
						app.m_imageTexture2D = wwwImage.texture;
						m_apps.Add(app);
						
						if (!m_adsBarActivated)
						{
							m_adsBarActivated = true;
							
							GameObject menuController = GameObject.FindGameObjectWithTag("MenuController");
							if (menuController)
							{
								menuController.GetComponent<MenuController>().ActivateAdsBar();
							}
						}	
						
						GameObject adsbarController = GameObject.FindGameObjectWithTag("TGAdsBar");
						if (adsbarController)
						{
							adsbarController.GetComponent<TGAdsBarController>().UpdateAds();
						}
					}
				}
				
				m_bAdsReady = true;
			}
		}
	}
}
