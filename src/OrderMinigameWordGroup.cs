/*
 * Lays out an order minigame round: SetUp shuffles the scatter positions, shows one draggable word
 * per phrase word and hides the rest, spaces the target slots for the word count, and bakes the
 * cap text with every word shown as underscores. Each dropped word is checked against its own
 * slot. A hit marks it correct, reveals it in the cap text and, once all words are placed, reports
 * success to the OrderMinigame.
 */
using System.Text;
using UnityEngine;

public class OrderMinigameWordGroup : MonoBehaviour
{
	private OrderMinigame control;

	public Transform[] slots;

	public Transform[] unorderedSlots;

	public OrderMinigameWord[] unorderedWords;

	private string[] currentWords;

	private bool[] correctWords;

	private int correctWordsCount;

	public void Init(OrderMinigame control)
	{
		this.control = control;
		foreach (OrderMinigameWord word in unorderedWords)
		{
			word.Init(this);
		}
	}

	public void SetUp(string[] words)
	{
		Toggle(enable: true);
		// Shuffling the scatter positions before placing the words gives each round a different
		// starting layout.
		unorderedSlots.Shuffle();
		currentWords = words;
		correctWords = new bool[words.Length];
		correctWordsCount = 0;
		RefreshCapText();
		RefreshSlots();
		for (int i = 0; i < words.Length; i++)
		{
			unorderedWords[i].Show(words[i], unorderedSlots[i].localPosition);
		}
		// Unused words are hidden; a phrase can have at most as many words as unorderedWords and
		// unorderedSlots hold.
		for (int j = words.Length; j < unorderedWords.Length; j++)
		{
			unorderedWords[j].Hide();
		}
	}

	public void WordDropped(OrderMinigameWord word)
	{
		// Bounds.SqrDistance is zero when the slot point lies inside the word's bounds, so the
		// drop counts if that point is within about 0.63 units (the square root of 0.4) of them.
		if (word.GetBounds().SqrDistance(slots[word.index].position) < 0.4f)
		{
			AudioControl.instance.PlayCoinSound(correctWordsCount);
			word.SetCorrect();
			// Set before RefreshCapText so the newly placed word shows in full.
			correctWords[word.index] = true;
			RefreshCapText();
			correctWordsCount++;
			if (correctWordsCount >= currentWords.Length)
			{
				control.MinigameSucceeded();
			}
		}
	}

	public string ReplaceWithUnderscores(string textToReplace)
	{
		char[] chars = textToReplace.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			// For "Hi there!" this gives "__ _____!"; spaces and ! ? . stay visible.
			if (chars[i] != ' ' && chars[i] != '!' && chars[i] != '?' && chars[i] != '.')
			{
				chars[i] = '_';
			}
		}
		return new string(chars);
	}

	public void RefreshCapText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < currentWords.Length; i++)
		{
			stringBuilder.Append((!correctWords[i]) ? ReplaceWithUnderscores(currentWords[i]) : currentWords[i]).AppendLine();
		}
		CapTextBaker.Bake(stringBuilder.ToString());
	}

	public void RefreshSlots()
	{
		// Spreads the slots symmetrically around zero for one to four words; any other count
		// leaves them where they were.
		switch (currentWords.Length)
		{
		case 1:
			slots[0].SetLocalPositionX(0f);
			break;
		case 2:
			slots[0].SetLocalPositionX(-0.85f);
			slots[1].SetLocalPositionX(0.85f);
			break;
		case 3:
			slots[0].SetLocalPositionX(-1.8f);
			slots[1].SetLocalPositionX(0f);
			slots[2].SetLocalPositionX(1.8f);
			break;
		case 4:
			slots[0].SetLocalPositionX(-2.6f);
			slots[1].SetLocalPositionX(-0.9f);
			slots[2].SetLocalPositionX(0.9f);
			slots[3].SetLocalPositionX(2.6f);
			break;
		}
	}

	public void HideAllWords()
	{
		for (int i = 0; i < unorderedWords.Length; i++)
		{
			unorderedWords[i].Hide();
		}
	}

	public void Toggle(bool enable)
	{
		base.gameObject.SetActive(enable);
	}
}
