/*
 * Edits a nickname with the on-screen keyboard and reports the result to the register pane. The
 * component is enabled only while a keyboard is open, and each frame Update caps the text at 14
 * characters and mirrors it to the display. It calls CancelledNick or AcceptedNick once the
 * keyboard is cancelled or done.
 */
using UnityEngine;
using System;

public class NickChooser : MonoBehaviour
{
	public RegisterPane control;

	private const int maxNickLength = 14;
	private TouchScreenKeyboard tsk = null;

	public TextMesh displayNick;
	[System.NonSerialized]
	public string nick = string.Empty;


	void Awake()
	{
		enabled = false;
		nick = string.Empty;
		displayNick.text = nick;
	}

	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
		ToggleKeyboard(enable);
	}

	void InputAction()
	{
		if(tsk == null){
			ToggleKeyboard(true);
		}
	}
	void ToggleKeyboard(bool enable)
	{
		if(enable){
			tsk = TouchScreenKeyboard.Open(nick);
			// The component stays disabled when no keyboard opens, so Update never reads a null
			// keyboard.
			if(tsk != null){
				enabled = true;
			}
		}
		else{
			enabled = false;
			tsk = null;
		}
	}

	void Update()
	{
		TrimInputAndDisplay();
		if(tsk.wasCanceled){
			ToggleKeyboard(false);
			control.CancelledNick();
		}
		else if(tsk.done){
			ToggleKeyboard(false);
			control.AcceptedNick(nick);
		}
	}
	private void TrimInputAndDisplay()
	{
		// Typing 16 characters keeps the first 14, and they are written back so the keyboard shows
		// the shortened text as well.
		if(tsk.text.Length > maxNickLength){
			tsk.text = tsk.text.Substring(0, maxNickLength);
		}

		nick = tsk.text;
		displayNick.text = nick;
	}

	void BackAction()
	{
		Toggle(false);
	}
}
