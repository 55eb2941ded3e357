/*
 * Runs a collect-the-letters minigame: StartNewPhrase picks a random phrase, shows it on the UI
 * bar and sets the letter material to its first character, and each LetterCollected call moves on
 * to the next character, skipping spaces, line breaks, commas, periods and apostrophes. When the
 * end is reached the controller gets the finished phrase and a new one starts two seconds later.
 * Init(GameController) must run first, since it reads the phrase count the picker draws from.
 */
using UnityEngine;

public class LetterMinigame : MonoBehaviour
{
	private const string prefsKey = "MG";

	[HideInInspector]
	public string textToComplete = string.Empty;

	/// <summary>
	/// Starts at -1 so the first pick can be any phrase.
	/// </summary>
	private int phraseNum = -1;

	private int phraseCount;

	private GameController control;

	private int progress;

	public MinigameBar uiBar;

	public void Init(GameController control)
	{
		this.control = control;
		Init();
	}

	private void Init()
	{
		phraseCount = PhraseFilesManager.GetPhraseCount();
		uiBar.Init();
	}

	public void StartNewPhrase()
	{
		int newPhraseNum;
		// Rerolls until the pick differs from the previous phrase, unless there is only one.
		do
		{
			newPhraseNum = Random.Range(0, phraseCount);
		}
		while (newPhraseNum == phraseNum && phraseCount > 1);
		textToComplete = PhraseFilesManager.GetLetterMinigamePhrase(newPhraseNum);
		phraseNum = newPhraseNum;
		progress = 0;
		uiBar.SetNewPhrase(textToComplete);
		LetterMaterialManager.SetFor(GetNextChar());
	}

	/// <summary>
	/// For the phrase "A, B", progress goes from 0 to 1, skips ',' and ' ', and stops at 'B' at
	/// index 3; collecting 'B' then makes progress equal the length and finishes the phrase.
	/// </summary>
	public void LetterCollected()
	{
		progress++;
		while (progress < textToComplete.Length)
		{
			char c = textToComplete[progress];
			if (c != ' ' && c != '\n' && c != ',' && c != '.' && c != '\'')
			{
				break;
			}
			progress++;
		}
		if (progress < textToComplete.Length)
		{
			LetterMaterialManager.SetFor(GetNextChar());
			uiBar.SetProgress(progress);
		}
		else if (progress == textToComplete.Length)
		{
			PhraseFinished();
		}
	}

	private void PhraseFinished()
	{
		uiBar.SetProgress(textToComplete.Length);
		control.LetterMinigameFinished(textToComplete);
		this.Reinvoke(StartNewPhrase, 2f);
	}

	public char GetNextChar()
	{
		// Valid only while progress is below the phrase length.
		return textToComplete[progress];
	}

	private void ClearCurrentSave()
	{
		PlayerPrefs.SetString(prefsKey, string.Empty);
		PlayerPrefs.Save();
	}

	private void Load()
	{
		// Save stores this as "phraseIndex;progress"; an empty or missing value starts a fresh
		// phrase instead.
		string saved = PlayerPrefs.GetString(prefsKey, string.Empty);
		if (string.IsNullOrEmpty(saved))
		{
			StartNewPhrase();
			return;
		}
		string[] parts = saved.Split(';');
		phraseNum = int.Parse(parts[0]);
		textToComplete = PhraseFilesManager.GetLetterMinigamePhrase(phraseNum);
		progress = int.Parse(parts[1]);
		uiBar.SetNewPhrase(textToComplete);
		uiBar.SetProgress(progress);
		LetterMaterialManager.SetFor(GetNextChar());
	}

	private void Save()
	{
		PlayerPrefs.SetString(prefsKey, phraseNum + ";" + progress);
		PlayerPrefs.Save();
	}
}
