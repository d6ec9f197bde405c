using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh run of the game: new saved data, nothing downloaded, the start's scenes,
/// the ad server stand-in as the proxy, and what the game prints collected.
/// </summary>
public abstract class GameTest : IDisposable {
	static GameTest(){
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + AdsServer.Start(0));
	}

	StringWriter m_output = new StringWriter();
	TextWriter m_console = Console.Out;

	protected GameTest(){
		Console.SetOut(m_output);
		Restart();
		SetStatic(typeof(TGAds), "m_ads", null);
		SetStatic(typeof(GameOverScreenController), "m_adsCounter", 0);
		SetStatic(typeof(FullScreenAdController), "m_bAdsDisplayed", false);
		SetStatic(typeof(FullScreenAdController), "m_texture", null);
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		Application.platform = RuntimePlatform.LinuxPlayer;
		Host.quit = false;
		Scenes.Setup();
	}

	public void Dispose(){
		Console.SetOut(m_console);
		Directory.Delete(Application.persistentDataPath, true);
	}

	// What a new start of the program forgets: the saved values read so far.
	protected static void Restart(){
		SetStatic(typeof(PreviewLabs.PlayerPrefs), "m_values", null);
		SetStatic(typeof(SoundManager), "soundEnabled", -1);
	}

	static void SetStatic(Type type, string field, object value){
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
	}

	protected string Output { get { return m_output.ToString(); } }

	protected static void Load(string scene){
		Host.LoadScene(scene);
		Host.Frame();
	}

	// The ad list counts as loaded and empty, so the menu downloads nothing and shows no ad.
	protected static void NoAds(){ TGAds.SharedTGAds().m_bAdsReady = true; }

	protected static GameObject Find(string name){ return GameObject.Find(name); }
	protected static string Text(string name){ return Find(name).GetComponent<TextMesh>().text; }
	protected static string Texture(string name){ Texture2D t = Find(name).renderer.sharedMaterial.mainTexture; return t == null ? null : t.name; }
	protected static float X(string name){ return Find(name).transform.position.x; }

	// The loaded app whose title, cut to fit, is the one shown.
	protected static TGApp AppTitled(string shown){
		return TGAds.SharedTGAds().m_apps.Cast<TGApp>().First(a => a.m_title.StartsWith(shown.Replace("..", "")));
	}

	protected static GameObject[] ActivePlayers(){ return Host.Active().Where(g => g.name.StartsWith("Player")).ToArray(); }

	// Runs frames until a player has just been dropped from the top.
	protected static GameObject WaitForDrop(){
		for(int i = 0; i < 1000; i++){
			Host.Frame();
			GameObject player = ActivePlayers().FirstOrDefault(g => g.transform.position.y > 4.0f);
			if(player != null) return player;
		}
		throw new Exception("no player was dropped");
	}

	// Drags both logs to the side away from the player, so it falls through.
	protected static void Dodge(GameObject player){
		float side = player.transform.position.x > 0.0f ? -4.3f : 4.3f;
		Program.Drag("Log1", side);
		Program.Drag("Log2", side);
	}

	// Drags the upper log under the player and waits past the hit and the game-over screen.
	protected static void Hit(GameObject player){
		Program.Drag("Log1", player.transform.position.x);
		Host.Wait(2.5f);
	}

	// A round with the given number of landings, ended by a hit.
	protected static void PlayRound(int landings){
		for(int i = 0; i < landings; i++){
			Dodge(WaitForDrop());
			Host.Wait(4.5f);
		}
		Hit(WaitForDrop());
	}
}
