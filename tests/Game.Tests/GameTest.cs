using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts as a fresh start of the game: no objects, time 0 and no saved data.
public abstract class GameTest
{
	static GameTest()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
	}

	protected GameTest()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		// The game's statics that outlive a scene: a run left going keeps the error overlay quiet, the
		// back key's stack keeps the panes of the scene before, each scene's HardwareBackHandler.Init
		// listens to the back key once more, and a Facebook login stays signed in.
		ErrorOverlay.suppressErrors = false;
		HardwareBackHandler.Reset();
		typeof(EscapeListener).GetField("EscapeEvent", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		Environment.SetEnvironmentVariable("GAME_FB_ACCOUNT", null);
		FBConnection.Reset(true);
	}

	// The saved data, as Global.Init loads it first
	protected static void LoadSavedData()
	{
		User.Load();
		PlayerInfo.Load();
		PowerupManager.Load();
		Stats.Load();
		Achievements.Load();
	}

	protected static T Spawn<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	// A touch on a button of that action aimed at the target
	protected static void Press(Component target, string action)
	{
		ButtonWithEvent button = new GameObject(action).AddComponent<ButtonWithEvent>();
		button.target = target.gameObject;
		button.action = action;
		button.OnTouchDown();
	}

	// Frames of 20 ms for the given game time.
	protected static void Run(float seconds)
	{
		Host.Run(seconds, 0.02f);
	}
}

// A test with the server stand-in behind it and the game's singletons made afresh; Menu loads the start's
// (Example's) whole scene.
public abstract class SceneTest : GameTest, IDisposable
{
	protected readonly GameServer server = new GameServer();

	protected SceneTest()
	{
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		// The singletons are made again by their Create: Host.Reset destroyed those of the test before,
		// but their created flags stay set.
		foreach(Type type in typeof(GameController).Assembly.GetTypes()) {
			FieldInfo created = type.GetField("created", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if(created != null && created.FieldType == typeof(bool)) {
				created.SetValue(null, false);
			}
		}
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		server.Stop();
	}

	// The scene loaded, a nick registered through the pane and the comic closed: the main menu.
	protected static UIControl Menu(bool tutorialDone)
	{
		GameInfo.Reset();
		PlayerInfo.Load();
		PlayerInfo.tutorialCompleted = tutorialDone;
		PlayerInfo.Save();
		Session.Load(3);
		Session.Register("GRACZ");
		Session.CloseComic();
		Assert.True(User.IsRegistered());
		Assert.True(Scene.ui.mainMenu.gameObject.activeSelf);
		return Scene.ui;
	}

	// A coin of that type from the pool, at z ahead in the cap's lane
	protected static void Place(Pool pool, Coin.Type type, float z)
	{
		Coin coin = pool.GetItem<Coin>(Array.FindIndex(pool.prefabs, p => ((Coin)p).type == type));
		coin.transform.parent = Scene.town.spawnablesAnchor;
		coin.transform.position = new Vector3(Scene.cap.anchor.position.x, 0f, z);
	}
}
