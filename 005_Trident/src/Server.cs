/*
 * Sends HTTP requests one at a time from a per-object queue, driven by a coroutine. Request either
 * reuses a shared instance or creates a hidden instance for a single call, enqueues the call, and
 * starts the coroutine if it is not already running. The coroutine peeks at the head, sends it,
 * watches for stalls, runs the failure, retry or success callbacks, and only then dequeues it.
 * When the queue is empty, the instance clears its static reference and destroys its GameObject,
 * so the next Request builds a new one.
 */
using Communication.Cryptography;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class Server : MonoBehaviour
{
	private class server_req
	{
		public string url;

		public Hashtable hash;

		public Action<uint> end;

		public Action<UnityWebRequest> onSuccess;

		public Action<UnityWebRequest> inprogress;

		public Func<long, string, IEnumerator> onFailed;

		public bool retry;

		public uint procCode;
	}

	protected static string add_h;

	private static Server sInstance = null;
	private static List<Server> sServerList = new List<Server>();

	private Queue<server_req> mReqList;

	private Coroutine mReqC;

	private readonly float timeout_time = 10f;

	/// <summary>
	/// Counts the requests still queued, including each one in flight, across the shared instance
	/// and every separate instance.
	/// </summary>
	public static int requestNum
	{
		get
		{
			int sharedCount = (!(null == sInstance)) ? sInstance.mReqList.Count : 0;
			int namedCount = 0;
			foreach (Server sServer in sServerList)
			{
				namedCount += sServer.mReqList.Count;
			}
			return sharedCount + namedCount;
		}
	}

	private void Awake()
	{
		mReqList = new Queue<server_req>();
		mReqC = null;
		// Keeps the instance alive across scene loads until its queue empties.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private IEnumerator reqCoroutine()
	{
		while (true)
		{
			if (mReqList.Count == 0)
			{
				// Unregistering before Destroy makes the next Request create a fresh instance
				// instead of enqueueing onto one whose coroutine has ended.
				if (this == sInstance)
				{
					sInstance = null;
				}
				else
				{
					sServerList.Remove(this);
				}
				UnityEngine.Object.Destroy(base.gameObject);
				yield break;
			}
			server_req sreq = mReqList.Peek();
			while (true)
			{
				UnityWebRequest request = null;
				// A non-empty hash is AES-encrypted into form field p and posted with headers; an
				// empty hash sends a plain GET without those headers.
				if (sreq.hash.Count > 0)
				{
					WWWForm wWWForm = new WWWForm();
					string value = Aes.Encrypt(sreq.hash, TorokkoConst.AesPassword, null, null);
					wWWForm.AddField("p", value);
					request = CreateRequest(sreq.url, wWWForm);
				}
				else
				{
					request = CreateRequest(sreq.url);
				}
				request.Send();
				float debugElapsedTime = 0f;
				float debugElapsedTimeNum = 3f;
				bool debugOutpuLog = true;
				float stockV = 0f;
				float stockU = 0f;
				float stockCount = 0f;
				while (!request.isDone)
				{
					if (debugOutpuLog && debugElapsedTime > debugElapsedTimeNum)
					{
						debugOutpuLog = false;
						SingletonMonoBehaviour<DebugLogView>.Instance.AddLog(sreq.url.Replace(SystemManager.ApiURL, string.Empty) + ": 通信経過時間が" + debugElapsedTimeNum + "秒を超えています.", Color.green);
					}
					// The timeout measures stalls, not total time. The counter grows only while
					// both progress values stay unchanged and resets on any change, so a slow but
					// moving transfer never times out, while 10 seconds without change aborts the
					// request.
					if (stockV == request.downloadProgress && stockU == request.uploadProgress)
					{
						stockCount += Time.deltaTime;
						if (stockCount > timeout_time)
						{
							SingletonMonoBehaviour<DebugLogView>.Instance.AddLog(sreq.url.Replace(SystemManager.ApiURL, string.Empty) + ": タイムアウト", Color.green);
							request.Dispose();
							request = null;
							break;
						}
					}
					else
					{
						stockCount = 0f;
						stockV = request.downloadProgress;
						stockU = request.uploadProgress;
						if (sreq.inprogress != null)
						{
							sreq.inprogress(request);
						}
					}
					debugElapsedTime += Time.deltaTime;
					yield return null;
				}
				long status = 0L;
				string errmsg = string.Empty;
				if (request != null)
				{
					status = request.responseCode;
					errmsg = request.error;
					// Any status other than 200 counts as a failure, and the request is dropped.
					if (status != 200L)
					{
						try
						{
							string arg = sreq.url.Replace(SystemManager.ApiURL, string.Empty);
							SingletonMonoBehaviour<DebugLogView>.Instance.AddLog("(" + arg + ") status: " + status + ", errorMsg: " + errmsg, Color.red);
						}
						catch
						{
						}
						request.Dispose();
						request = null;
					}
				}
				else
				{
					// A stalled request has no response, so the status stays 0 and a
					// connection-error text is passed on.
					errmsg = TextGetter.Get("Popup_SystemConnectionError");
				}
				if (request == null)
				{
					if (sreq.onFailed != null)
					{
						// The failure coroutine finishes before any retry. With retry set, the
						// same request is rebuilt and resent while it is still at the head of the
						// queue.
						yield return StartCoroutine(sreq.onFailed(status, errmsg));
					}
					if (sreq.retry)
					{
						continue;
					}
					OnEnd(sreq);
				}
				else
				{
					// The end callback runs before onSuccess, and the request is disposed right
					// afterwards, so onSuccess must read the response synchronously.
					OnEnd(sreq);
					if (sreq.onSuccess != null)
					{
						sreq.onSuccess(request);
					}
					request.Dispose();
				}
				break;
			}
			mReqList.Dequeue();
		}
	}

	private UnityWebRequest CreateRequest(string url, WWWForm form = null)
	{
		if (form == null)
		{
			return UnityWebRequest.Get(url);
		}
		UnityWebRequest unityWebRequest = UnityWebRequest.Post(url, form);
		unityWebRequest.SetRequestHeader("deviceKind", Util.GetOSType().ToString());
		unityWebRequest.SetRequestHeader("appVersion", "1.5.0");
		unityWebRequest.SetRequestHeader("masterVersion", "200");
		unityWebRequest.SetRequestHeader("accessToken", LineConnectManager.AccessToken());
		unityWebRequest.SetRequestHeader("userKey", LineConnectManager.UserKey());
		return unityWebRequest;
	}

	private Dictionary<string, object> GetResponseHeaders()
	{
		return null;
	}

	private static void OnEnd(server_req sreq)
	{
		if (sreq.end != null)
		{
			sreq.end(sreq.procCode);
		}
	}

	public static void Request(string url, Hashtable hash, Action<uint> end, Action<UnityWebRequest> success, Func<long, string, IEnumerator> failed, bool retry, uint procCode, bool singleton = true, string name = "")
	{
		Request(url, hash, end, success, null, failed, retry, procCode, singleton, name);
	}

	public static void Request(string url, Hashtable hash, Action<uint> end, Action<UnityWebRequest> success, Action<UnityWebRequest> inprogress, Func<long, string, IEnumerator> failed, bool retry, uint procCode, bool singleton = true, string name = "")
	{
		Server server = null;
		if (singleton)
		{
			if (null == sInstance)
			{
				GameObject serverObject = new GameObject("Server");
				sInstance = serverObject.AddComponent<Server>();
			}
			server = sInstance;
		}
		else
		{
			GameObject serverObject = new GameObject("Server_" + name);
			server = serverObject.AddComponent<Server>();
			serverObject.hideFlags = HideFlags.HideInHierarchy;
			sServerList.Add(server);
		}
		server_req server_req = new server_req();
		server_req.url = url;
		// A null hash becomes an empty table, which selects the GET path.
		server_req.hash = ((hash == null) ? new Hashtable() : hash);
		server_req.end = end;
		server_req.onSuccess = success;
		server_req.inprogress = inprogress;
		server_req.onFailed = failed;
		server_req.retry = retry;
		server_req.procCode = procCode;
		server.mReqList.Enqueue(server_req);
		if (server.mReqC == null)
		{
			server.mReqC = server.StartCoroutine(server.reqCoroutine());
		}
	}
}
