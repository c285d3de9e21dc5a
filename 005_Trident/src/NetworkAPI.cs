/*
 * Holds the client's last known server clock and its offset from local time, and exposes static
 * request entry points that hand every argument straight to the inherited Request.
 * ResponseData.Parse calls SetServerTime whenever a reply carries a server time.
 */
using Communication;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public class NetworkAPI : Server
{
	private static DateTime s_ServerTime;
	private static TimeSpan s_DiffTimeFromServer;

	static NetworkAPI()
	{
		// Runs once, before the first use of any NetworkAPI member, and sets the inherited add_h
		// value.
		add_h = "YOUR_REQUEST_HEADER_KEY";
	}

	/// <summary>
	/// The singleton and name arguments are passed through unchanged to
	/// Server.Request.
	/// </summary>
	public static void StartApi(string url, Hashtable hash, Action<uint> end, Action<UnityWebRequest> success, Func<long, string, IEnumerator> failed, bool retry, uint procCode, bool singleton = true, string name = "")
	{
		Request(url, hash, end, success, failed, retry, procCode, singleton, name);
	}

	public static void StartApi(string url, Hashtable hash, Action<uint> end, Action<UnityWebRequest> success, Action<UnityWebRequest> inprogress, Func<long, string, IEnumerator> failed, bool retry, uint procCode, bool singleton = true, string name = "")
	{
		Request(url, hash, end, success, inprogress, failed, retry, procCode, singleton, name);
	}

	public static void SetServerTime(DateTime time) {
		s_ServerTime = time;
		// The offset is positive when the server is ahead: a server time of 12:00:05 against a
		// local time of 12:00:00 stores +5 seconds.
		s_DiffTimeFromServer = (time - DateTime.Now);
	}

	public static DateTime GetServerTime() {
		return s_ServerTime;
	}

	public static TimeSpan GetDiffTimeFromServer() {
		return s_DiffTimeFromServer;
	}
}
