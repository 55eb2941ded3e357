using System.Linq;
using UnityEngine;
using Xunit;

// The three minigames as the start's scene plays them: letters collected into a phrase, the word sets
// of the minigame coin's street, and its words dragged into order.
public class MinigameTests : SceneTest
{
	[Fact]
	public void ThePhrasesLettersCollectedGiveFiveHundred()
	{
		UIControl ui = Menu(true);
		// A run with its phrase (this seed draws one with a space, which takes no letter)
		Random.InitState(2);
		Session.StartRun();
		Player.Wait(0.5f);
		// A row of all the phrase's letters but one ahead in the cap's lane: the phrase is not done yet.
		Pool pool = Scene.controller.townBuilder.roadItemSpawner.letterCoinPool;
		int letters = Scene.controller.letterMinigame.textToComplete.Count(char.IsLetter);
		for(int i = 1; i < letters; i++) {
			Place(pool, Coin.Type.Letter, 10f + 3f * i);
		}
		Player.Wait(0.2f + letters * 0.05f);
		Assert.False(ui.minigameCoinsPopup.gameObject.activeSelf);
		// One more letter finishes it: its coins pop up.
		Place(pool, Coin.Type.Letter, 10f);
		Player.Wait(0.3f);
		Assert.True(ui.minigameCoinsPopup.gameObject.activeSelf);
		Assert.Equal("+500", ui.minigameCoinsPopup.display.text);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void TheWordSetsPassedInTheirWordsLanesGiveTwoHundred()
	{
		UIControl ui = Menu(true);
		Session.StartRun();
		Player.Wait(0.5f);
		// The minigame coin ahead in the cap's lane (this seed sends its 50/50 to the word minigame)
		Random.InitState(1);
		Place(Scene.controller.townBuilder.roadItemSpawner.specialCoinPile, Coin.Type.Minigame, 10f);
		// After the next corner each set of the street leaves open one lane, under its word: the cap takes it.
		for(int i = 0; i < 600 && !ui.minigameCoinsPopup.gameObject.activeSelf; i++) {
			Collider open = Scene.town.spawnablesAnchor.GetComponentsInChildren<MinigameTextSetCollider>()
				.Select(c => c.GetComponent<Collider>()).FirstOrDefault(c => c.enabled);
			float across = open ? open.transform.localPosition.x - Scene.cap.anchor.position.x : 0f;
			if(Mathf.Abs(across) > 5f) {
				Player.Swipe(across > 0f ? Direction.Right : Direction.Left);
			} else {
				Session.Run(Player.dt);
			}
		}
		Assert.Equal("+200", ui.minigameCoinsPopup.display.text);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void TheOrderMinigamesWordsDraggedOntoTheirSlotsGiveTwoHundred()
	{
		UIControl ui = Menu(true);
		Session.StartRun();
		Player.Wait(0.5f);
		// The minigame coin ahead in the cap's lane (this seed sends its 50/50 to the order minigame)
		Random.InitState(2);
		Place(Scene.controller.townBuilder.roadItemSpawner.specialCoinPile, Coin.Type.Minigame, 10f);
		// The cap's spin jump stops the time at its apex and the words take touches.
		for(int i = 0; i < 60 && !Scene.controller.IsPaused(); i++) {
			Player.Wait(Player.dt);
		}
		Assert.True(Scene.controller.minigameTouchControl.IsActive());
		int coins = Scene.controller.CoinsCollected;
		// A word dropped on another word's slot is refused and goes back.
		OrderMinigameWordGroup group = Scene.controller.orderMinigame.wordGroup;
		OrderMinigameWord second = group.unorderedWords[1];
		Vector3 shown = second.transform.position;
		Drag(second.GetComponent<Collider>(), shown, group.slots[0].position);
		Assert.Equal(shown, second.transform.position);
		// Each word dragged from where it shows onto its slot
		foreach(OrderMinigameWord word in group.unorderedWords.Where(w => w.gameObject.activeSelf)) {
			Drag(word.GetComponent<Collider>(), word.transform.position, group.slots[word.index].position);
		}
		Player.Wait(0.1f);
		Assert.Equal(coins + 200, Scene.controller.CoinsCollected);
		Assert.Equal("+200", ui.minigameCoinsPopup.display.text);
		Assert.Empty(Host.exceptions);
	}

	// A finger down on the collider at that point of the world, moved to the other and up
	static void Drag(Collider under, Vector3 from, Vector3 to)
	{
		Physics.underPointer = under;
		Input.mousePosition = OnScreen(from);
		Input.SetMouseButton(0, true);
		Player.Wait(Player.dt);
		Input.mousePosition = OnScreen(to);
		Player.Wait(Player.dt);
		Input.SetMouseButton(0, false);
		Player.Wait(Player.dt);
		Physics.underPointer = null;
	}

	// Where the main camera shows that point (its orthographic view: 5 units from its centre to the top edge)
	static Vector3 OnScreen(Vector3 point)
	{
		Vector3 p = MainCam.Get().transform.InverseTransformPoint(point);
		return new Vector3((p.x * Screen.height / Screen.width / 5f + 1f) * Screen.width / 2f, (p.y / 5f + 1f) * Screen.height / 2f, 0f);
	}
}
