using UnityEngine;

public static class ArrayExtensions
{
	// Any element, each equally likely
	public static T GetRandom<T>(this T[] array) {
		return array[Random.Range(0, array.Length)];
	}

	// Puts the elements in a random order in place, every order equally likely
	public static void Shuffle<T>(this T[] array) {
		for (int i = array.Length - 1; i > 0; i--) {
			int j = Random.Range(0, i + 1);
			T temp = array[i];
			array[i] = array[j];
			array[j] = temp;
		}
	}
}
