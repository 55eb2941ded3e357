using UnityEngine;
using System.Collections.Generic;

public static class HardwareBackHandler {

	public static List<IHardwareBackable> backStack = new List<IHardwareBackable>();

	public static void Init() 
	{
		EscapeListener.Create();
		EscapeListener.EscapeEvent += EscapePressed;
	}

	/// <summary>
	/// The most recently registered item handles back; with nothing registered, the app quits.
	/// </summary>
	private static void EscapePressed() 
	{
		if (backStack.Count > 0) {

			int lastElementIndex = backStack.Count - 1;
			backStack[lastElementIndex].HardwareBackAction();

		}
		else {
			Application.Quit();
		}
	}
	
	public static void Register(IHardwareBackable item) 
	{
		backStack.Remove(item);
		backStack.Add(item);
	}

	public static void Deregister(IHardwareBackable item)
	{
		// Register keeps an item on the stack once (on top), so one Remove takes it off.
		if (backStack.Contains(item))
		{
			backStack.Remove(item);
		}
	}
	
	public static void Reset() 
	{
		backStack.Clear();
	}
}
