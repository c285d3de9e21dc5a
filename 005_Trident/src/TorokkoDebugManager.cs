/*
 * Debug singleton, required alongside a DebugManager, that builds a user info line and notifies
 * subscribers when that line or the debug state changes. SetUserInfo formats the target frame
 * rate, user id, environment mode and game control version, keeps the result and raises the user
 * info event. Most other methods carry [Conditional("CL_DEBUG")], so calls to them are compiled
 * out unless CL_DEBUG is defined at the call site. Without that symbol, no subscriber is added or
 * removed through them.
 */
using System.Diagnostics;
using System.Text;
using ASClientOperations.Room.Game.Base;
using UnityEngine;

[RequireComponent(typeof(DebugManager))]
public class TorokkoDebugManager : SingletonMonoBehaviour<TorokkoDebugManager>
{
	public delegate void DebugStateChangeDelegate();

	public delegate void DebugUserInfoChangeDelegate(string info);

	private int m_nDebugDispIdx;

	private string mDebugDispInfo = string.Empty;

	private event DebugStateChangeDelegate mDebugStateChangeEvent;

	private event DebugUserInfoChangeDelegate mDebugUserInfoChangeEvent;

	[Conditional("CL_DEBUG")]
	private void Start()
	{
	}

	[Conditional("CL_DEBUG")]
	private void Update()
	{
		if (InputManager.touchCount < 4 || !InputManager.IsTouch(3))
		{
			return;
		}
	}

	/// <summary>
	/// Each field is followed by a space, including the last one. The text is kept in
	/// mDebugDispInfo so subscribers that join later receive it at once.
	/// </summary>
	public void SetUserInfo(ulong userId, Configuration.eSystemMode envMode)
	{
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append("tfr: ");
		stringBuilder.Append(App.targetFrameRate);
		stringBuilder.Append(" ");
		stringBuilder.Append("userID: ");
		stringBuilder.Append(userId);
		stringBuilder.Append(" ");
		stringBuilder.Append("env: ");
		stringBuilder.Append(envMode);
		stringBuilder.Append(" ");
		stringBuilder.Append("gamectrl: ");
		stringBuilder.Append(GameParameters.Instance.GameCtrlVersion);
		stringBuilder.Append(" ");
		mDebugDispInfo = stringBuilder.ToString();
		if (this.mDebugUserInfoChangeEvent != null)
		{
			this.mDebugUserInfoChangeEvent(mDebugDispInfo);
		}
	}

	/// <summary>
	/// Closes the tap guard when DebugManager reports EnableDebug_None, and opens it otherwise.
	/// </summary>
	[Conditional("CL_DEBUG")]
	private void ChangeDebugCommandEnable()
	{
		if (DebugManager.IsEnableState(DebugManager.eState.EnableDebug_None))
		{
			MenuManager.CloseTapGuard();
		}
		else
		{
			MenuManager.OpenTapGuard();
		}
	}

	[Conditional("CL_DEBUG")]
	private void ChangeDebugDisp(int nPlus)
	{
		int nDispIdx = m_nDebugDispIdx + nPlus;
		if (nDispIdx < 0)
		{
			nDispIdx = 4;
		}
		else if (nDispIdx >= 5)
		{
			nDispIdx = 0;
		}
	}

	[Conditional("CL_DEBUG")]
	private void SetDebugDisp(int idx)
	{
		m_nDebugDispIdx = idx;
		DebugManager.eState state = DebugManager.eState.EnableDebug_None;
		switch (m_nDebugDispIdx)
		{
		case 0:
			state = (DebugManager.eState.EnableDebug_DispFps | DebugManager.eState.EnableDebug_DispVersion | DebugManager.eState.EnableDebug_DispUserInfo);
			break;
		case 1:
			state = (DebugManager.eState.EnableDebug_DispFps | DebugManager.eState.EnableDebug_DispVersion | DebugManager.eState.EnableDebug_DispUserInfo | DebugManager.eState.EnableDebug_DispAssetBundleCache);
			break;
		case 2:
			state = (DebugManager.eState.EnableDebug_DispFps | DebugManager.eState.EnableDebug_DispVersion | DebugManager.eState.EnableDebug_DispUserInfo | DebugManager.eState.EnableDebug_DispAssetBundleCache | DebugManager.eState.EnableDebug_DispImageMemory);
			break;
		case 3:
			state = DebugManager.eState.EnableDebug_DispAll;
			break;
		}
		if (this.mDebugStateChangeEvent != null)
		{
			this.mDebugStateChangeEvent();
		}
	}

	[Conditional("CL_DEBUG")]
	public void AddDebugStateChangeDelegate(DebugStateChangeDelegate debugStateChangeDelegate)
	{
		this.mDebugStateChangeEvent += debugStateChangeDelegate;
	}

	[Conditional("CL_DEBUG")]
	public void RemoveDebugStateChangeDelegate(DebugStateChangeDelegate debugStateChangeDelegate)
	{
		this.mDebugStateChangeEvent -= debugStateChangeDelegate;
	}

	/// <summary>
	/// Calls the new subscriber right away with the current info, so it does not have to wait for
	/// the next SetUserInfo.
	/// </summary>
	[Conditional("CL_DEBUG")]
	public void AddUserInfoChangeDelegate(DebugUserInfoChangeDelegate debugStateChangeDelegate)
	{
		this.mDebugUserInfoChangeEvent += debugStateChangeDelegate;
		debugStateChangeDelegate(mDebugDispInfo);
	}

	[Conditional("CL_DEBUG")]
	public void RemoveUserInfoChangeDelegate(DebugUserInfoChangeDelegate debugStateChangeDelegate)
	{
		this.mDebugUserInfoChangeEvent -= debugStateChangeDelegate;
	}
}
