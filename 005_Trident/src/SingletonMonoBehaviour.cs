using UnityEngine;

/// <summary>
/// One instance per type. The first Awake becomes the instance and runs OnAwake; a later copy
/// removes itself. isInstance tells whether an instance has been set, without looking for one.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}

	public static bool isInstance
	{
		get { return instance != null; }
	}

	protected void Awake()
	{
		if (instance == null)
		{
			instance = (T)this;
			OnAwake();
		}
		else if (instance != this)
		{
			Destroy(this);
		}
	}

	protected virtual void OnAwake()
	{
	}
}
