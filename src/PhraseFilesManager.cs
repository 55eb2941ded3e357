/*
 * Loads four phrase lists from text resources once and serves lines from them by index or at
 * random. Init must run first; until a list is loaded, its getters return a fixed fallback word.
 */
using UnityEngine;
using System;

public static class PhraseFilesManager
{
	private static bool initialized = false;
	private static string[] slogans;
	private static string[] minigamePhrases;
	private static string[] wordMinigamePhrases;
	private static string[] orderMinigamePhrases;
	
	public static void Init()
	{
		// Later calls do nothing, so each resource is read only once.
		if(!initialized)
		{
			slogans = 		     LoadFromFile("Text/kapsel_hasla_pl");
			minigamePhrases =    LoadFromFile("Text/kapsel_letter_minigame_pl");
			wordMinigamePhrases = LoadFromFile("Text/kapsel_word_minigame_pl");
			orderMinigamePhrases = LoadFromFile("Text/kapsel_order_minigame_pl");
			
			initialized = true;
		}
	}

	private static string[] LoadFromFile(string path)
	{
		TextAsset res = null;
		string[] lines = null;
		try
		{
			res = Resources.Load(path) as TextAsset;
			// Each line becomes one entry, and a '#' inside a line becomes a newline. The asset is
			// unloaded in finally whether or not reading succeeded.
			lines = res.text.Split('\n');

			// Zamienia znaki new line
			for(int i = 0; i < lines.Length; ++i)
				lines[i] = lines[i].Replace('#', '\n');
		}
		catch(Exception)
		{
			// A missing or unreadable resource yields two null entries, so the list is non-null
			// while its lines are null.
			lines = new string[2];
		}
		finally
		{
			if(res != null)
				Resources.UnloadAsset(res);
		}

		return lines;
	}

	public static string GetSlogan(int index)
	{
		return slogans != null ? slogans[index] : "WYLUZUJ";
	}
	public static string GetRandomSlogan()
	{
		return slogans != null ? slogans.GetRandom() : "WYLUZUJ";
	}
	
	public static string GetLetterMinigamePhrase(int index)
	{
		return minigamePhrases != null ? minigamePhrases[index] : "WYLUZUJ";
	}
	public static string GetRandomLetterMinigamePhrase()
	{
		return minigamePhrases != null ? minigamePhrases.GetRandom() : "WYLUZUJ";
	}
	
	public static int GetPhraseCount()
	{
		return minigamePhrases.Length;
	}

	public static string[] GetWordMinigamePhrases()
	{
		return wordMinigamePhrases;
	}
	public static string[] GetOrderMinigamePhrases()
	{
		return orderMinigamePhrases;
	}
}
