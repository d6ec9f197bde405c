/*
 * Opens links and the store page through the engine, and passes sharing, installed-app checks, the
 * plus-one button and session logging by method name to one static class on the phone's side,
 * reached through a single shared AndroidJavaClass.
 */
using UnityEngine;

/// <summary>
/// Links, store page and the calls that go to the phone's side of the game.
/// </summary>
public class Utilities {
	
	static AndroidJavaClass m_phone = new AndroidJavaClass("com.examplestudio.utilities.Utilities");
	
	public static void OpenURL(string url){
		Application.OpenURL(url);
	}
	
	public static void GotoRating(){
		// The store page is addressed by the bundle identifier that GetPackageName returns.
		OpenURL("market://details?id=" + GetPackageName());
	}
	
	public static void Share(string text){
		m_phone.CallStatic("share", text);
	}
	
	public static string GetPackageName(){
		return Application.bundleIdentifier;
	}
	
	public static bool IsAppInstalled(string packageName){
		return m_phone.CallStatic<bool>("isAppInstalled", packageName);
	}
	
	public static void EnablePlusOneButton(bool bEnable, int position, int marginX, int marginY, int size){
		m_phone.CallStatic("enablePlusOneButton", bEnable, position, marginX, marginY, size);
	}
	
	public static void EndSessionLog(){
		m_phone.CallStatic("endSessionLog");
	}
}
