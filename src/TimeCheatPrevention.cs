/*
 * Compares the device clock with a time server's clock and reports the result through three
 * callbacks. CheckTimeDiff stops early when there is no network; otherwise it starts a coroutine
 * that posts action=0 to url and parses the JSON reply into a date. It then fires
 * OnGetOfflineProduction when the two clocks agree within 25 minutes, or OnDifferentTimeDetected
 * with the gap in seconds. Every failure goes through GenerateError, which logs the message,
 * stores it in errorMessage and fires OnError.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using SellaVan;
using SellaVan.Extension;
using System.Collections.Generic;
using System;

public class TimeCheatPrevention : MonoBehaviour
{
	public string url = "http://timeserver.example/util/currenttime.php";
	public string errorMessage = string.Empty;

	/// <summary>
	/// Each callback defaults to an empty lambda, so it can be invoked without a null check even
	/// when nothing has subscribed.
	/// </summary>
	public UnityAction<int> OnDifferentTimeDetected = (int timeDifference) => { };
	public UnityAction OnGetOfflineProduction = () => { };
	public UnityAction OnError = () => { };

	void Start()
	{
	}

	public void CheckTimeDiff()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			GenerateError("No Internet Connection");
			return;
		}
		StartCoroutine(DoRequestTime());
	}

	//=========================== Making request to server and get the response ============================
	private IEnumerator DoRequestTime()
	{
		WWWForm form = new WWWForm();
		form.AddField("action", "0");

		WWW www = new WWW(url, form);
		yield return www;

		// An empty error string counts as success, the same as null.
		if (www.error == null || www.error.Length == 0)
		{
			Hashtable response = new JSONObject(www.text).ToHashtable();
			// Only the exact text false counts as success; anything else is reported as a server
			// error.
			if (response["error"].ToString() == "false")
			{
				//Convert timestamp string to Datetime
				DateTime serverDate = new DateTime((int)response["year"], (int)response["month"], (int)response["day"], (int)response["hours"], (int)response["minutes"], (int)response["seconds"]);
				// The server's fields are compared with device UTC, so a positive span means the
				// device clock is ahead.
				TimeSpan ts = DateTime.Now.ToUniversalTime() - serverDate;

				//There's no Cheat detected
				if (Mathf.Abs((float)ts.TotalMinutes) <= 25)
				{
					OnGetOfflineProduction();
				}
				else
				{
					int secondDiff = (int)ts.TotalSeconds;
					//Time Cheat Detected!!!!!
					OnDifferentTimeDetected(secondDiff);
				}
			}
			else
			{
				GenerateError("Server fetch time error");
			}
		}
		else
		{
			GenerateError(www.error);
		}
	}

	private void GenerateError(string errMessage)
	{
		Debug.LogWarning("Offline Production - error: " + errMessage);
		errorMessage = errMessage;
		OnError();
	}
}
