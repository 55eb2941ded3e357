using EventExtensions;
using UnityEngine;
using Xunit;

// The frame loop's timers, Invoke and coroutines, and PlayerPrefs, as the game's scripts use them.
public class FrameLoopTests : GameTest
{
	[Fact]
	public void CapTimerFiresAfterItsTimeAndNotWhilePaused()
	{
		CapTimer timer = Spawn<CapTimer>();
		int fired = 0;
		timer.StartTimer(1f, () => fired++);

		Run(0.5f);
		timer.Pause();
		Run(2f);
		Assert.Equal(0, fired);

		timer.Resume();
		Run(0.4f);
		Assert.Equal(0, fired);
		Run(0.2f);
		Assert.Equal(1, fired);
		Run(2f);
		Assert.Equal(1, fired);
	}

	[Fact]
	public void TheCapBlinkedAgainWhileBlinkingGetsItsOwnShaderBack()
	{
		CapBlinker blinker = Spawn<CapBlinker>();
		Shader own = Shader.Find("Own");
		blinker.mainMat = new Material { shader = own };
		blinker.legMat = new Material { shader = own };
		blinker.blinkShader = Shader.Find("Blink");
		blinker.BlinkFor(1f);
		Run(0.5f);
		blinker.BlinkFor(1f);
		Run(1.1f);
		Assert.Same(own, blinker.mainMat.shader);
		Assert.Same(own, blinker.legMat.shader);
	}

	[Fact]
	public void ANewTouchReinvokesTheSwipeTimeLimit()
	{
		SwipeController swipe = Spawn<SwipeController>();
		int swipes = 0;
		EventDelegate<Direction> counter = direction => swipes++;
		SwipeController.SwipeEvent += counter;
		try {
			Input.mousePosition = new Vector3(300, 600, 0);
			swipe.OnTouchDown();
			Run(1.5f);
			// The second touch replaces the pending time-out of the first one.
			swipe.OnTouchDown();
			Run(1f);
			Input.mousePosition = new Vector3(300, 700, 0);
			swipe.OnTouchDrag();
			Assert.Equal(1, swipes);

			// A touch held past the 2 s limit gives no swipe.
			swipe.OnTouchDown();
			Run(2.1f);
			Input.mousePosition = new Vector3(300, 800, 0);
			swipe.OnTouchDrag();
			Assert.Equal(1, swipes);
		} finally {
			SwipeController.SwipeEvent -= counter;
		}
	}

	[Fact]
	public void AttractingACoinAgainRestartsItsCoroutine()
	{
		GameObject prefab = Host.CreatePrefab("Coin");
		prefab.AddComponent<Collider>();
		Coin coinPrefab = prefab.AddComponent<Coin>();
		coinPrefab.type = Coin.Type.Diamond;
		Pool pool = Spawn<Pool>();
		pool.prefabs = new PoolItem[] { coinPrefab };
		pool.Init();
		Coin coin = pool.GetItem<Coin>();
		Transform attractor = new GameObject("Attractor").transform;
		attractor.position = new Vector3(10, 0, 0);

		// At medium quality the coin moves 5% of the way a frame and is removed after 20 frames.
		coin.AttractTowards(attractor);
		Host.Run(10, 1);
		float halfway = coin.transform.position.x;
		coin.AttractTowards(attractor);
		Host.Run(15, 1);
		Assert.True(coin.gameObject.activeSelf);
		Assert.True(coin.transform.position.x > halfway);
		Host.Run(6, 1);
		Assert.False(coin.gameObject.activeSelf);
		Assert.Same(coin, pool.PeekItem<Coin>());
	}

	[Fact]
	public void OptionsSurviveASaveAndAFreshLoad()
	{
		SystemInfo.supportsAccelerometer = true;
		Options.Load();
		Options.MusicVolume = 0.3f;
		Options.SteeringWithGyro = true;

		Host.Reset();
		SystemInfo.supportsAccelerometer = true;
		Options.Load();
		Assert.Equal(0.3f, Options.MusicVolume);
		Assert.Equal(0.75f, Options.SoundVolume);
		Assert.True(Options.SteeringWithGyro);

		// Without a sensor the saved steering choice is not restored.
		SystemInfo.supportsAccelerometer = false;
		Options.Load();
		Assert.False(Options.SteeringWithGyro);
	}
}
