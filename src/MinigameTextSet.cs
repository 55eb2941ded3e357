/*
 * Runs one three-word choice row in a minigame. SetWords shows the correct word, hides the
 * obstacle in front of it and enables only its collider. A collider hit calls ColliderHit, which
 * records the word index once and fires WordHitEvent so a listener can read GetHitWord and call
 * SetChosenWordColor. Leaving the set's own trigger fires TextSetExitedEvent, and Reset and Remove
 * undo these changes for pool reuse.
 */
using UnityEngine;
using System.Collections;

// Stores an array of words with one hidden obstacle for use in minigames
public class MinigameTextSet : PoolItem
{
	#region Variables and properties
	
	// Trigger parent
	public MinigameTextSetCollider[] colliders;
	
	// Text
	public TextMesh[] wordDisplays;
	string[] words;
	public GameObject[] obstacles;
	
	// Index of the correct word
	int correctWordIndex;
	
	// Index of the chosen word
	int wordHitNum;
	bool hasChosen = false;
	bool hasSaved;
	
	/// <summary>
	/// Moves the chosen text 20 units along local x in 0.5 s with an overshoot ease. savedPos lets
	/// Remove put the text back afterwards.
	/// </summary>
	readonly Hashtable moveHash = iTween.Hash("x", 20.0f, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBack);
	Vector3 savedPos;
	
	#endregion
	
	#region Events
	
	public static event EventExtensions.EventDelegate<MinigameTextSet> WordHitEvent;
	public static event EventExtensions.EventDelegate TextSetExitedEvent;
	
	#endregion
	
	#region Interface methods
	
	public override void Init (Pool pool)
	{
		base.Init (pool);
		
		foreach(MinigameTextSetCollider col in colliders)
			col.Init();
		
		foreach(TextMesh txt in wordDisplays)
			txt.gameObject.SetActive(false);
	}
	
	public override void Reset ()
	{
		base.Reset();
		
		hasChosen = false;
		ToggleAllColliders(false);
		ResetWordColors();
		
		// correctWordIndex still holds the last set's index here, so this restores the obstacle
		// that SetWords hid.
		obstacles[correctWordIndex].SetActive(true);
		
		foreach(TextMesh txt in wordDisplays)
			txt.gameObject.SetActive(false);
		
		GetComponent<Collider>().enabled = true;
	}
	
	// Sets random words for the text set and activates the one that is not supposed to be clipped through
	public void SetWords(string[] words, int correctIndex)
	{
		this.words = words;
		this.correctWordIndex = correctIndex;
		
		// Only the first three words and displays are used, so words needs at least three entries.
		for(int i = 0; i < 3; ++i)
			wordDisplays[i].text = words[i];
		
		obstacles[correctWordIndex].SetActive(false);
		colliders[correctWordIndex].Toggle(true);
		wordDisplays[correctWordIndex].gameObject.SetActive(true);
	}
	
	public void SetChosenWordColor(bool correct)
	{
		wordDisplays[wordHitNum].GetComponent<Renderer>().material = correct ? FontMaterialManager.green : FontMaterialManager.red;
		
		if(correct)
		{
			hasSaved = true;
			savedPos = wordDisplays[wordHitNum].transform.localPosition;
			iTween.MoveBy(wordDisplays[wordHitNum].gameObject, moveHash);
		}
	}
	
	// Executed when a word is chosen
	public void ColliderHit(int number)
	{
		// hasChosen is set after the event fires and is cleared only in Reset, so any later hits
		// before Reset are ignored.
		if(hasChosen) return;
	
		ToggleAllColliders(false);
		wordHitNum = number;
		
		EventExtensions.EventExtensions.Fire(WordHitEvent, this);
		
		this.hasChosen = true;
	}
	
	#endregion
	
	#region Private methods
	
	void ToggleAllColliders(bool enable)
	{
		foreach(MinigameTextSetCollider col in colliders)
			col.Toggle(enable);
	}
	
	void OnTriggerExit()
	{
		// Disabling the trigger makes TextSetExitedEvent fire once per use; Reset enables it
		// again.
		GetComponent<Collider>().enabled = false;
		EventExtensions.EventExtensions.Fire(TextSetExitedEvent);
	}
	
	#endregion
	
	#region Getters
	
	public string GetHitWord()
	{
		return words[wordHitNum];
	}
	
	void ResetWordColors()
	{
		foreach(TextMesh txt in wordDisplays)
			txt.GetComponent<Renderer>().material = FontMaterialManager.minigameText;
	}

	public override void Remove ()
	{
		iTween.Stop(wordDisplays[wordHitNum].gameObject);
		
		if(hasSaved)
			wordDisplays[wordHitNum].transform.localPosition = savedPos;
		
		hasSaved = false;
		base.Remove();
	}

	#endregion
}
