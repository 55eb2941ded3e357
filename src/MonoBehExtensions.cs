using System.Collections;
using UnityEngine;

// Invoke and coroutine calls that take the method itself instead of its name. Each one hands the
// method's name to the engine's by-name call on the given script, so the engine looks the method
// up on the script's type (private methods too) and CancelInvoke/StopCoroutine by name reach it.
public static class MonoBehExtensions
{
	public delegate void Task();

	public delegate IEnumerator CoroutineTask();

	public static void Invoke(this MonoBehaviour mb, Task task, float time) {
		mb.Invoke(task.Method.Name, time);
	}

	public static void InvokeRepeating(this MonoBehaviour mb, Task task, float time, float repeatRate) {
		mb.InvokeRepeating(task.Method.Name, time, repeatRate);
	}

	// Cancels any pending call of the method first, so only the new one stays
	public static void Reinvoke(this MonoBehaviour mb, Task task, float time) {
		mb.CancelInvoke(task.Method.Name);
		mb.Invoke(task.Method.Name, time);
	}

	public static void ReinvokeRepeating(this MonoBehaviour mb, Task task, float time, float repeatRate) {
		mb.CancelInvoke(task.Method.Name);
		mb.InvokeRepeating(task.Method.Name, time, repeatRate);
	}

	public static void CancelInvoke(this MonoBehaviour mb, Task task) {
		mb.CancelInvoke(task.Method.Name);
	}

	public static void StartCoroutine(this MonoBehaviour mb, CoroutineTask task) {
		mb.StartCoroutine(task.Method.Name);
	}

	public static void StopCoroutine(this MonoBehaviour mb, CoroutineTask task) {
		mb.StopCoroutine(task.Method.Name);
	}

	// Stops the running coroutine of that method, if any, and starts it again from the beginning
	public static void RestartCoroutine(this MonoBehaviour mb, CoroutineTask task) {
		mb.StopCoroutine(task.Method.Name);
		mb.StartCoroutine(task.Method.Name);
	}
}
