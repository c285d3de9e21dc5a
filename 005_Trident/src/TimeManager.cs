/*
 * Static pass-through to UnityEngine.Time that exposes its clocks and frame counters and forwards
 * the writable ones, so reads and writes act on Unity's global time state.
 */
using UnityEngine;

public static class TimeManager
{
	/// <summary>
	/// A non-zero value makes Unity advance time by a fixed step each frame.
	/// </summary>
	public static int captureFramerate
	{
		get
		{
			return Time.captureFramerate;
		}
		set
		{
			Time.captureFramerate = value;
		}
	}

	public static float deltaTime
	{
		get
		{
			return Time.deltaTime;
		}
	}

	public static float fixedDeltaTime
	{
		get
		{
			return Time.fixedDeltaTime;
		}
		set
		{
			Time.fixedDeltaTime = value;
		}
	}

	public static float fixedTime
	{
		get
		{
			return Time.fixedTime;
		}
	}

	public static int frameCount
	{
		get
		{
			return Time.frameCount;
		}
	}

	public static float maximumDeltaTime
	{
		get
		{
			return Time.maximumDeltaTime;
		}
		set
		{
			Time.maximumDeltaTime = value;
		}
	}

	public static float realtimeSinceStartup
	{
		get
		{
			return Time.realtimeSinceStartup;
		}
	}

	public static float smoothDeltaTime
	{
		get
		{
			return Time.smoothDeltaTime;
		}
	}

	public static float time
	{
		get
		{
			return Time.time;
		}
	}

	/// <summary>
	/// Setting this scales Time.deltaTime for the whole game; at 0, scaled time stops while
	/// realtimeSinceStartup keeps advancing.
	/// </summary>
	public static float timeScale
	{
		get
		{
			return Time.timeScale;
		}
		set
		{
			Time.timeScale = value;
		}
	}

	public static float timeSinceLevelLoad
	{
		get
		{
			return Time.timeSinceLevelLoad;
		}
	}
}
