using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The town as the start's scene wires it: Town, TownBuilder and the turns, and the cap's colliders.
public class TownTests : SceneTest
{
	[Fact]
	public void ARunGoesOnThroughManyCornersWithTheRoadUnderTheCap()
	{
		Menu(true);
		// Where the cap is across each turn it enters
		var across = new List<float>();
		EventExtensions.EventDelegate<TurnRoadSegment> entered = turn => across.Add(turn.transform.InverseTransformPoint(Scene.cap.anchor.position).x);
		TurnRoadSegment.EnteredEvent += entered;
		Session.StartRun();
		Session.Run(60f);
		TurnRoadSegment.EnteredEvent -= entered;
		Assert.True(across.Count >= 5);
		Assert.All(across, x => Assert.InRange(x, -12f, 12f));
		Assert.True(Scene.controller.IsPlaying());
	}

	[Fact]
	public void TheMagnetsCoinColliderTakesTheCoinsOfTheOtherLanes()
	{
		Menu(true);
		Session.StartRun();
		Player.Wait(0.5f);
		// A magnet ahead in the cap's lane, and a coin beyond it in the right lane
		RoadItemSpawner spawner = Scene.controller.townBuilder.roadItemSpawner;
		Place(spawner.magnetCoinPool, 0f, 10f);
		Coin coin = Place(spawner.coinPile, 10f, 30f);
		Player.Wait(0.2f);
		Assert.True(Powerups.instance.IsMagnetEnabled());
		Assert.True(coin.GetComponent<Collider>().enabled);
		Player.Wait(0.5f);
		Assert.False(coin.GetComponent<Collider>().enabled);
	}

	static Coin Place(Pool pool, float x, float z)
	{
		Coin coin = pool.GetItem<Coin>();
		coin.transform.parent = Scene.town.spawnablesAnchor;
		coin.transform.position = new Vector3(x, 0f, z);
		return coin;
	}
}
