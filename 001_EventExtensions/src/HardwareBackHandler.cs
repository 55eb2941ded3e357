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
		backStack.Add(item);
	}

	public static void Deregister(IHardwareBackable item)
	{
		// Remove takes out only the first match, so an item registered twice stays on the stack
		// once.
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
