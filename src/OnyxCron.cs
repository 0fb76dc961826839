/*
 * Runs repeated callbacks as Unity coroutines on a component that survives scene loads. CreateCron
 * starts CronRunner and returns its Coroutine handle, and DestroyCron stops that handle and
 * ignores null. CronRunner waits secondDelay whole seconds between calls and counts repeatCount
 * down; a negative count means it never stops.
 */
using System;
using UnityEngine;
using System.Collections;

public class OnyxCron : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
		// Keeps this object, and so every cron it runs, alive when a new scene loads.
		DontDestroyOnLoad (this.gameObject);
    }

    // Update is called once per frame
    private void Update()
    {

    }

	public Coroutine CreateCron (Action function, int secondDelay, int repeatCount, bool isCallOnStart)
	{
		return StartCoroutine (CronRunner (function, secondDelay, repeatCount, isCallOnStart));
	}

	public void DestroyCron (Coroutine routine)
	{
		if (routine != null) {
			StopCoroutine (routine);
		}
	}

	/// <summary>
	/// When repeatCount is positive it is the total number of calls, including the optional
	/// immediate one. For example, repeatCount 3 with isCallOnStart true calls now, then after one
	/// delay and again after a second delay. With 0, only the start call can happen, and a negative
	/// count is never decremented.
	/// </summary>
	private IEnumerator CronRunner (Action function, int secondDelay, int repeatCount, bool isCallOnStart)
	{
		if (isCallOnStart) {
			function ();
			if (repeatCount > 0) {
				repeatCount--;
			}
		}

		if (repeatCount != 0) {
			yield return new WaitForSeconds (secondDelay);
			function ();

			if (repeatCount > 0) {
				repeatCount--;
			}

			if (repeatCount != 0) {
				// Each further period runs as a nested iterator with isCallOnStart false, so only
				// the remaining count carries over.
				yield return CronRunner (function, secondDelay, repeatCount, false);
			}
		}
	}
}
