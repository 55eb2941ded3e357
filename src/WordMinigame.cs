/*
 * Runs a pick-the-right-word minigame: StartNewMinigame chooses a phrase other than the last,
 * GetWordGrid builds three choices per word with the right one in a random column, and
 * MinigameTextSet's static events report each hit word and each set that passes. Hits are checked
 * in phrase order. The controller gets the phrase and its result once every word has been hit, or
 * a failure once every set has passed with some missed. Init loads phrases, builds fillers and
 * subscribes; OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WordMinigame : MonoBehaviour
{
	private GameController control;

	private string[] phrases;

	private string currentPhrase;

	private string[] currentSplitPhrase;

	private int currentWordNum;

	private int[] currentCorrectWordIndices;

	private bool isCorrect;

	private string[] fillerWords;

	private int lastPhraseIndex;

	/// <summary>
	/// Starts at -1 so the first pick can be any phrase.
	/// </summary>
	private int currentPhraseIndex = -1;

	private int textSetsPassed;

	private char[] separators = new char[2]
	{
		' ',
		'\n'
	};

	public void Init(GameController control)
	{
		this.control = control;
		LoadPhrases();
		BuildFillerWords();
		RegisterForEvents();
	}

	private void OnDestroy()
	{
		UnregisterFromEvents();
	}

	private void LoadPhrases()
	{
		phrases = PhraseFilesManager.GetWordMinigamePhrases();
	}

	/// <summary>
	/// Collects each distinct word of up to the first 100 phrases, in first-seen order, split on
	/// spaces and line breaks.
	/// </summary>
	private void BuildFillerWords()
	{
		List<string> words = new List<string>();
		int phraseCount = Mathf.Min(phrases.Length, 100);
		for (int i = 0; i < phraseCount; i++)
		{
			string[] phraseWords = phrases[i].Split(separators);
			for (int j = 0; j < phraseWords.Length; j++)
			{
				if (!words.Contains(phraseWords[j]))
				{
					words.Add(phraseWords[j]);
				}
			}
		}
		fillerWords = words.ToArray();
	}

	public void StartNewMinigame()
	{
		lastPhraseIndex = currentPhraseIndex;
		do
		{
			currentPhraseIndex = Random.Range(0, phrases.Length);
		}
		while (currentPhraseIndex == lastPhraseIndex);
		currentPhrase = phrases[currentPhraseIndex];
		currentSplitPhrase = currentPhrase.Split(separators);
		currentWordNum = 0;
		textSetsPassed = 0;
		isCorrect = true;
	}

	/// <summary>
	/// Rolls a one-in-three chance at each column until the correct word lands, forcing column 2 if
	/// it has not; the correct word ends up in column 0, 1 or 2 with odds 1/3, 2/9 and 4/9.
	/// GetCorrectWordIndices returns the columns recorded here.
	/// </summary>
	public string[][] GetWordGrid()
	{
		string[][] grid = new string[currentSplitPhrase.Length][];
		currentCorrectWordIndices = new int[currentSplitPhrase.Length];
		for (int i = 0; i < grid.Length; i++)
		{
			grid[i] = new string[3];
			bool correctPlaced = false;
			for (int j = 0; j < 3; j++)
			{
				if (!correctPlaced && (Random.Range(0, 3) == 0 || j == 2))
				{
					grid[i][j] = currentSplitPhrase[i];
					currentCorrectWordIndices[i] = j;
					correctPlaced = true;
					continue;
				}
				grid[i][j] = GetFillerWord();
			}
		}
		return grid;
	}

	public int[] GetCorrectWordIndices()
	{
		return currentCorrectWordIndices;
	}

	public string[] GetPhrase()
	{
		// Replaces currentPhrase with a random phrase split on spaces only, without touching the
		// split words or the correct indices used for hits.
		currentPhrase = phrases.GetRandom();
		return currentPhrase.Split(' ');
	}

	/// <summary>
	/// Rejects any filler found anywhere in the current phrase, even inside a longer word: "at" is
	/// rejected for "the cat". It rerolls until one passes.
	/// </summary>
	public string GetFillerWord()
	{
		string result = fillerWords.GetRandom();
		while (currentPhrase.Contains(result))
		{
			result = fillerWords.GetRandom();
		}
		return result;
	}

	/// <summary>
	/// Each hit is matched against the next expected word, so a wrong hit still uses up that word's
	/// turn.
	/// </summary>
	private void MinigameWordHit(MinigameTextSet textSet)
	{
		if (textSet.GetHitWord() == currentSplitPhrase[currentWordNum])
		{
			textSet.SetChosenWordColor(correct: true);
			AudioControl.instance.coinAudio.Play(currentWordNum * 2);
		}
		else
		{
			textSet.SetChosenWordColor(correct: false);
			isCorrect = false;
		}
		currentWordNum++;
		// The result is reported when the hit count reaches the word count.
		if (currentWordNum == currentSplitPhrase.Length)
		{
			control.WordMinigameFinished(currentPhrase, isCorrect);
		}
	}

	private void SetExited()
	{
		textSetsPassed++;
		// Fails the round once every set has passed, if some set went by without a hit; a wrong
		// answer was already reported at the last hit.
		if (textSetsPassed >= currentSplitPhrase.Length && currentWordNum < textSetsPassed)
		{
			control.WordMinigameFinished(currentPhrase, wasCorrect: false);
		}
	}

	private void RegisterForEvents()
	{
		// The events are static, so these handlers stay registered until OnDestroy removes them.
		MinigameTextSet.WordHitEvent += MinigameWordHit;
		MinigameTextSet.TextSetExitedEvent += SetExited;
	}

	private void UnregisterFromEvents()
	{
		MinigameTextSet.WordHitEvent -= MinigameWordHit;
		MinigameTextSet.TextSetExitedEvent -= SetExited;
	}
}
