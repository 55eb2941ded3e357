using EventExtensions;
using UnityEngine;
using Xunit;

// The pools as the road and building managers draw from them, and touches delivered by the cameras' dispatchers.
public class TouchAndPoolTests : GameTest
{
	[Fact]
	public void PoolsHandOutDistinctCopiesAndTakeRemovedOnesBack()
	{
		// A final-turn pool with a left and a right corner, one copy of each made at Init.
		Pool turns = Spawn<Pool>();
		turns.prefabs = new PoolItem[] { TurnPrefab(RoadSegment.Type.CornerLeft), TurnPrefab(RoadSegment.Type.CornerRight) };
		turns.Init();
		RoadSegmentManager roads = Spawn<RoadSegmentManager>();
		roads.finalTurnPool = turns;
		TurnRoadSegment left = turns.PeekItem<TurnRoadSegment>(0);

		// The manager peeks past the left corner and takes a right one, twice: the second is a new copy.
		TurnRoadSegment first = roads.GetFinalTurn(RoadSegment.Type.CornerRight);
		TurnRoadSegment second = roads.GetFinalTurn(RoadSegment.Type.CornerRight);
		Assert.Equal(RoadSegment.Type.CornerRight, first.type);
		Assert.NotSame(first, second);
		Assert.NotSame(turns.prefabs[1], first);
		Assert.True(first.gameObject.activeSelf);

		// Removed twice, a used turn comes back once, reset for its next use.
		first.shouldCleanAfterItself = true;
		first.Remove();
		first.Remove();
		Assert.False(first.gameObject.activeSelf);
		TurnRoadSegment again = roads.GetFinalTurn(RoadSegment.Type.CornerRight);
		Assert.Same(first, again);
		Assert.False(again.shouldCleanAfterItself);
		Assert.NotSame(first, roads.GetFinalTurn(RoadSegment.Type.CornerRight));
		// Peeking left the left corner in the pool.
		Assert.Same(left, roads.GetFinalTurn(RoadSegment.Type.CornerLeft));

		// A special pile without prefabs has Size 0, so the buildings all come from the generic pile (with this
		// seed some of the one-in-four draws choose the special pile first).
		Random.InitState(1);
		BuildingManager buildings = Spawn<BuildingManager>();
		buildings.singleGenericPile = Spawn<Pool>();
		buildings.singleGenericPile.prefabs = new PoolItem[] { Host.CreatePrefab("House").AddComponent<Building>() };
		buildings.singleGenericPile.Init(2);
		buildings.singleSpecialPile = Spawn<Pool>();
		buildings.singleSpecialPile.prefabs = new PoolItem[0];
		buildings.singleSpecialPile.Init();
		for(int i = 0; i < 12; i++)
			Assert.NotNull(buildings.GetRandomSingleModule());
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void AButtonTouchFiresPressedAndReachesThePanesPrivateAction()
	{
		// A stats pane on its stats page, with the tab flipper its page switch flips.
		StatsPane pane = Spawn<StatsPane>();
		pane.statsPage = new GameObject("Stats");
		pane.achievPage = new GameObject("Achievements");
		pane.achievPage.SetActive(false);
		pane.buttonFlipper = Spawn<ButtonFlipper>();
		pane.buttonFlipper.firstLabel = Spawn<ShadowedTextMesh>();
		pane.buttonFlipper.secondLabel = Spawn<ShadowedTextMesh>();
		pane.buttonFlipper.underlayRend = pane.buttonFlipper.gameObject.AddComponent<Renderer>();
		// The achievements tab under the pointer.
		ButtonWithEvent tab = Spawn<ButtonWithEvent>();
		tab.target = pane.gameObject;
		tab.action = "SwitchToSecondPageAction";
		Physics.underPointer = tab.gameObject.AddComponent<Collider>();
		// The UI camera's dispatcher and, also on, the main camera's.
		Spawn<Camera>().gameObject.AddComponent<STouchSCamController>();
		Spawn<Camera>().gameObject.AddComponent<STouchSCamController>();

		int presses = 0;
		EventDelegate counter = () => presses++;
		ButtonWithEvent.Pressed += counter;
		try {
			Input.SetMouseButton(0, true);
			Host.Frame(0.02f);
			// One press, delivered once, and the pane switched to its second page.
			Assert.Equal(1, presses);
			Assert.True(pane.achievPage.activeSelf);
			Assert.False(pane.statsPage.activeSelf);
			Assert.Empty(Host.exceptions);
		} finally {
			ButtonWithEvent.Pressed -= counter;
		}
	}

	[Fact]
	public void TheDispatcherDeliversATouchToTheSwipeAreaOnlyWhileOn()
	{
		STouchSCamController dispatcher = Spawn<Camera>().gameObject.AddComponent<STouchSCamController>();
		SwipeController swipe = Spawn<SwipeController>();
		Collider area = swipe.gameObject.AddComponent<Collider>();
		Physics.underPointer = area;
		int swipes = 0;
		int taps = 0;
		EventDelegate<Direction> swipeCounter = direction => swipes++;
		EventDelegate tapCounter = () => taps++;
		SwipeController.SwipeEvent += swipeCounter;
		SwipeController.TapEvent += tapCounter;
		try {
			// Toggled off, a whole drag reaches nothing.
			dispatcher.Toggle(false);
			Assert.False(dispatcher.IsActive());
			Touch(600, 700, 800);
			Assert.Equal(0, swipes + taps);

			// On, a drag with nothing under the pointer reaches nothing either.
			dispatcher.Toggle(true);
			Assert.True(dispatcher.IsActive());
			Physics.underPointer = null;
			Touch(600, 700);
			Assert.Equal(0, swipes + taps);

			// Over the swipe area, the down sets the start, the drag past the threshold gives one swipe however far it goes.
			Physics.underPointer = area;
			Touch(600, 700, 800);
			Assert.Equal(1, swipes);
			Assert.Equal(0, taps);

			// A touch released where it started is a tap, so the up arrived.
			Touch(600);
			Assert.Equal(1, swipes);
			Assert.Equal(1, taps);
			Assert.Empty(Host.exceptions);
		} finally {
			SwipeController.SwipeEvent -= swipeCounter;
			SwipeController.TapEvent -= tapCounter;
		}
	}

	// A pressed pointer at the given heights, one frame at each, then released.
	static void Touch(params float[] heights)
	{
		Input.mousePosition = new Vector3(300, heights[0], 0);
		Input.SetMouseButton(0, true);
		Host.Frame(0.02f);
		for(int i = 1; i < heights.Length; i++) {
			Input.mousePosition = new Vector3(300, heights[i], 0);
			Host.Frame(0.02f);
		}
		Input.SetMouseButton(0, false);
		Host.Frame(0.02f);
	}

	static TurnRoadSegment TurnPrefab(RoadSegment.Type type)
	{
		GameObject prefab = Host.CreatePrefab(type.ToString());
		TurnRoadSegment turn = prefab.AddComponent<TurnRoadSegment>();
		turn.type = type;
		turn.turningPoint = new GameObject("TurningPoint").transform;
		turn.turningPoint.parent = prefab.transform;
		return turn;
	}
}
