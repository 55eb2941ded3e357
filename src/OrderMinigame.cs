/*
 * Runs a word-ordering minigame: StartNew picks a phrase other than the last one, hands its words
 * to the word group, slides out the help bar and starts the countdown. The word group reports
 * success and the clock reports a timeout; both paths slide the help bar back and pass the result
 * to the controller, and on failure the cap text becomes a random slogan two seconds later.
 */
using UnityEngine;

public class OrderMinigame : MonoBehaviour
{
	private GameController control;

	private string[] phrases;

	public string currentPhrase;

	public int lastPhraseIndex;

	public OrderMinigameWordGroup wordGroup;

	public OrderMinigameHelpBar helpBar;

	private OrderMinigameClock clock;

	public void Init(GameController control)
	{
		this.control = control;
		phrases = PhraseFilesManager.GetOrderMinigamePhrases();
		wordGroup.Init(this);
		wordGroup.Toggle(false);
		helpBar.Init();
		clock = helpBar.GetClock();
		// The clock sits inside the help bar and calls MinigameFailed when time runs out.
		clock.Init(this);
	}

	public void StartNew()
	{
		int index;
		do
		{
			index = Random.Range(0, phrases.Length);
		}
		while (index == lastPhraseIndex);
		currentPhrase = phrases[index];
		lastPhraseIndex = index;
		// Each line of the phrase becomes one draggable word.
		wordGroup.SetUp(currentPhrase.Split('\n'));
		helpBar.SlideOut();
		clock.Run();
	}

	public void MinigameSucceeded()
	{
		helpBar.SlideBack();
		clock.Stop();
		control.OrderMinigameFinished(success: true);
	}

	public void MinigameFailed()
	{
		helpBar.SlideBack();
		wordGroup.HideAllWords();
		control.OrderMinigameFinished(success: false);
		this.Reinvoke(ResetPhrase, 2f);
	}

	private void ResetPhrase()
	{
		CapTextBaker.Bake(PhraseFilesManager.GetRandomSlogan());
	}

	public void Cleanup()
	{
		wordGroup.Toggle(enable: false);
	}
}
