using System;
using System.IO;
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
	}

	protected static T Spawn<T>() where T : Component
	{
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	// Frames of 20 ms for the given game time.
	protected static void Run(float seconds)
	{
		Host.Run(seconds, 0.02f);
	}
}
