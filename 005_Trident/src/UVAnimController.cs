/*
 * Loads UV animation settings for a model and drives them every frame. LoadParameter builds one
 * UVAnimCharaFace for a matched material whose name contains "face" and a flip or smooth animator
 * for each other matched material. It then inserts SetFace events from the face-motion data into
 * the clips of the Animation component, and collects the UVAnimControllers below this object,
 * which load in turn. Face changes, speed, blinking, position and seeking reach those controllers
 * through the ControllChildren helpers. Update advances the face animator only while faceEmotions
 * is set, and the other animators always.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UVAnimController : MonoBehaviour
{
	#region fields

	const float DEFAULT_TIME = 5.0f;

	const float EMOTION_TIME = 2.0f;

	const float BLINK_TIME = 0.05f;

	private static readonly string SET_FACE_FUNCTION_NAME = "SetFace";

	public bool faceEmotions;

	private bool m_LoadFinished;

	private bool m_EyesBlink = true;

	private List<UVAnimBase> animList = new List<UVAnimBase>();
	private UVAnimCharaFace faceAnim;
	private int m_Position = -1;

	private float m_Speed = 1.0f;
	private Animation m_Animation;
	private UVAnimController[] m_ChildrenControllers;

	[SerializeField]
	private TextAsset importData;

	// モーションに使われる配列
	[SerializeField]
	private TextAsset faceMotionData;

	public enum eFaceType
	{
		Default,
		Happy,
		Angry,
		Sad,
		Painful,
	}

	public enum ePlayingType : byte
	{
		Flip = 0,
		Smooth = 1,
	}

	private static readonly Dictionary<string, eFaceType> m_FaceTypeToStringDict = new Dictionary<string, eFaceType>();

	private List<AnimationEvent> m_AnimationEventTemporaryList = new List<AnimationEvent>();
	#endregion

	#region property

	public bool EnableEyesBlink
	{
		get
		{
			// Before a face animator exists this returns the stored flag, which LoadUVParameter
			// later pushes into the new face animator.
			return faceAnim == null ? m_EyesBlink : faceAnim.EnableEyesBlink;
		}
		set
		{
			m_EyesBlink = value;
			ControllChildren(m_EyesBlink, (UVAnimController c, bool blink) =>
			{
				c.EnableEyesBlink = blink;
			});

			if(faceAnim == null)
			{
				return;
			}
			faceAnim.EnableEyesBlink = value;
		}
	}

	#endregion

	void Awake()
	{
		SetSpeed(1.0f);
	}

	// Use this for initialization
	void Start()
	{
		// LoadParameter may already have run, called by a parent controller or through
		// LoadParameter(int); this avoids a second load.
		if(!m_LoadFinished)
		{
			LoadParameter();
		}
	}

	// Update is called once per frame
	void Update()
	{
		if(faceEmotions && (this.faceAnim != null))
		{
			this.faceAnim.AnimationUpdate();
		}

		for(int i = 0, size = this.animList.Count; i < size; ++i)
		{
			this.animList[i].AnimationUpdate();
		}
	}

	/// <summary>
	/// A negative changeTime lets each frame keep its own duration; isForceReset restarts the face
	/// at its first frame even if the type is unchanged.
	/// </summary>
	public void ChangeFace(eFaceType faceType, float changeTime = -1.0f, bool isForceReset = false)
	{
		ControllChildren(faceType, changeTime, isForceReset, (UVAnimController controller, eFaceType ft, float ct, bool forceReset) =>
		{
			controller.ChangeFace(ft, ct, forceReset);
		});

		if(faceAnim == null)
		{
			return;
		}

		this.faceAnim.FaceChange(faceType, changeTime, isForceReset);
	}

	/// <summary>
	/// slowRate scales how fast every animator's timer advances; 0.5 makes each frame last twice as
	/// long.
	/// </summary>
	public void SetSpeed(float slowRate)
	{
		this.m_Speed = slowRate;
		for(int i = 0, s = this.animList.Count; i < s; ++i)
		{
			this.animList[i].Speed = m_Speed;
		}

		if(this.faceAnim != null)
		{
			this.faceAnim.Speed = m_Speed;
		}

		ControllChildren(m_Speed, (UVAnimController cont, float speed) =>
		{
			cont.SetSpeed(speed);
		});
	}

	/// <summary>
	/// Runs action on each collected controller, passing values as arguments; m_ChildrenControllers
	/// is null until LoadParameter, so earlier calls reach no descendants.
	/// </summary>
	private void ControllChildren<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3, Action<UVAnimController, T1, T2, T3> action)
	{
		if (this.m_ChildrenControllers == null)
		{
			return;
		}

		for(int i = 0; i < this.m_ChildrenControllers.Length; ++i)
		{
			action(this.m_ChildrenControllers[i], arg1, arg2, arg3);
		}
	}

	private void ControllChildren<T>(T arg, Action<UVAnimController, T> action)
	{
		if(this.m_ChildrenControllers == null)
		{
			return;
		}

		for(int i = 0; i < this.m_ChildrenControllers.Length; ++i)
		{
			action(this.m_ChildrenControllers[i], arg);
		}
	}

	private void ControllChildren(Action<UVAnimController> action)
	{
		if(this.m_ChildrenControllers == null)
		{
			return;
		}

		for(int i = 0; i < this.m_ChildrenControllers.Length; ++i)
		{
			action(this.m_ChildrenControllers[i]);
		}
	}

	public void LoadParameter()
	{
		// Fetched first because LoadFaceMotionParameter iterates and edits this component's clips.
		this.m_Animation = this.GetComponent<Animation>();

		if( null != this.importData )
		{
			LoadUVParameter(this.importData.text);
		}

		if(null != this.faceMotionData)
		{
			LoadFaceMotionParameter(this.faceMotionData.text);
		}
		// Includes inactive objects and controllers at every depth, not only direct children.
		var componentList = this.gameObject.GetComponentsInChildren<UVAnimController>(true);
		List<UVAnimController> list = new List<UVAnimController>(componentList.Length);
		for(int i = 0; i < componentList.Length; ++i)
		{
			UVAnimController component = componentList[i];
			if(component == this)
			{
				continue;
			}
			list.Add(component);
		}

		this.m_ChildrenControllers = list.ToArray();

		ControllChildren((UVAnimController c) =>
		{
			c.LoadParameter();
		});

		// Reapplies the current speed to the animators created above and to the descendants.
		SetSpeed(this.m_Speed);

		this.m_LoadFinished = true;
	}

	private void LoadFaceMotionParameter(string json)
	{
		MotionBaseUVJsonDataArray array = UnityJSONWrapper.Load<MotionBaseUVJsonDataArray>(json);

		foreach(AnimationState state in this.m_Animation)
		{
			string name = state.name;
			// A state with no entry gets a null timeline and ends up with only the default event.
			SetFaceMotionToAnimation(state.name, array.GetTimeline(name));
		}		
	}

	/// <summary>
	/// Merges the timeline into the clip's events: existing events stay, an entry is added only if
	/// no SetFace event sits at about its time, and a "Default" SetFace at time 0 is added when
	/// none exists. Assigning the array back to clip.events stores the result on the clip.
	/// </summary>
	private void SetFaceMotionToAnimation(string animName, MotionBaseUVAnimationJSONData.TimelineData[] timelineDataArray)
	{
		AnimationClip clip = this.m_Animation.GetClip(animName);

		this.m_AnimationEventTemporaryList.Clear();

		var animationEventArray = clip.events;
		for(int i = 0; i < animationEventArray.Length; i++)
		{
			this.m_AnimationEventTemporaryList.Add(animationEventArray[i]);
		}

		if (timelineDataArray != null)
		{
			for (int i = 0; i < timelineDataArray.Length; i++)
			{
				MotionBaseUVAnimationJSONData.TimelineData timelineData = timelineDataArray[i];

				// Because existing events take precedence, loading again does not stack events at
				// the same times.
				if (!IsExistsAnimationEvent(this.m_AnimationEventTemporaryList, SET_FACE_FUNCTION_NAME, timelineData.Time))
				{
					AnimationEvent animEvent = MakeAnimationEvent(timelineData);

					this.m_AnimationEventTemporaryList.Add(animEvent);
				}
			}
		}

		//一切存在しないのでデフォルト
		if(!IsExistsAnimationEvent(this.m_AnimationEventTemporaryList, SET_FACE_FUNCTION_NAME, 0.0f))
		{
			AnimationEvent animEvent = MakeAnimationEvent(new MotionBaseUVAnimationJSONData.TimelineData(0.0f, "Default"));
			this.m_AnimationEventTemporaryList.Add(animEvent);
		}

		clip.events = this.m_AnimationEventTemporaryList.ToArray();
	}

	private AnimationEvent MakeAnimationEvent(MotionBaseUVAnimationJSONData.TimelineData timelineData)
	{
		return new AnimationEvent()
		{
			time = timelineData.Time,
			stringParameter = timelineData.FaceType,
			functionName = SET_FACE_FUNCTION_NAME,
		};
	}

	private bool IsExistsAnimationEvent(IList<AnimationEvent> eventList, string functionName, float time)
	{
		for(int i = 0, s = eventList.Count; i < s; i++)
		{
			AnimationEvent animEvent = eventList[i];
			// Times are compared with Mathf.Approximately, so near-equal float times count as the
			// same.
			if(animEvent.functionName.Equals(SET_FACE_FUNCTION_NAME) && Mathf.Approximately(animEvent.time, time))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Caches parsed names; a string that is not an eFaceType member makes Enum.Parse throw
	/// ArgumentException.
	/// </summary>
	private static eFaceType StringToFaceType(string faceTypeString)
	{
		eFaceType result;
		if(!m_FaceTypeToStringDict.TryGetValue(faceTypeString, out result))
		{
			result = (eFaceType)Enum.Parse(typeof(eFaceType), faceTypeString);
			m_FaceTypeToStringDict.Add(faceTypeString, result);
		}
		return result;
	}

	/// <summary>
	/// Receiver of the SetFace animation events, found by name; the forced reset makes each event
	/// restart the face at its first frame.
	/// </summary>
	private void SetFace(string faceTypeString)
	{
		eFaceType type = StringToFaceType(faceTypeString);
		ChangeFace(type, -1.0f, true);
	}

	public void LoadParameter(int position)
	{
		this.m_Position = position;
		this.ControllChildren(this.m_Position, (UVAnimController c, int pos) =>
		{
			c.m_Position = pos;
		});
		LoadParameter();
	}

	/// <summary>
	/// Rendererを探す
	/// </summary>
	/// <returns></returns>
	private Renderer FindRenderer()
	{
		// Searches this object, then direct children only, returning the first Renderer found or
		// null.
		Renderer rendererComponent = this.GetComponent<Renderer>();
		if(null == rendererComponent)
		{
			Transform thisTransform = this.transform;

			for(int i = 0, childCount = thisTransform.childCount; i < childCount; i++)
			{
				Transform child = thisTransform.GetChild(i);
				rendererComponent = child.gameObject.GetComponent<Renderer>();
				if(rendererComponent != null)
				{
					break;
				}
			}
		}
		return rendererComponent;
	}

	private void LoadUVParameter(string dataStr)
	{
		//登録のないモデル
		Renderer r = this.FindRenderer();
		if(r == null)
		{
			return;
		}

		Material[] materialList = r.materials;

		// Cleared so a reload replaces the flip and smooth animators instead of adding to them;
		// faceAnim is simply replaced.
		this.animList.Clear();

		UVAnimationJSONData[] importDataList = UnityJSONWrapper.LoadArray<UVAnimationJSONData>(dataStr);

		foreach (UVAnimationJSONData importData in importDataList)
		{
			string targetName = importData.Target;

			Material targetMaterial = null;

			string materialName = null;

			for(int j = 0; j < materialList.Length; j++)
			{
				Material material = materialList[j];

				string materialNameString = material.name;

				// Prefix match; the first material whose name starts with the target wins, and an
				// entry matching none is skipped.
				if(materialNameString.StartsWith(targetName))
				{
					targetMaterial = material;

					materialName = materialNameString;
					break;
				}
			}

			// Values other than 0 and 1 fall to the default branch below and play as Flip.
			ePlayingType playingType = (ePlayingType)(byte)importData.PlayingType;

			if (targetMaterial != null)
			{
				// Face handling is chosen by the matched material name, not by the target or
				// playing type.
				if(materialName.Contains("face"))
				{
					faceAnim = new UVAnimCharaFace(targetMaterial, importData);
					faceEmotions = faceAnim.isAutoAnimation;

					// Shows the first Default frame, then reapplies the stored blink flag so this
					// face animator and the descendants agree with it.
					faceAnim.FaceChange(eFaceType.Default);
					this.EnableEyesBlink = this.m_EyesBlink;

				}
				else
				{
					UVAnimBase uvAnim;
					switch(playingType)
					{
						case ePlayingType.Smooth:
							{
								uvAnim = new UVAnimSmooth(targetMaterial, importData);
							}
							break;

						case ePlayingType.Flip:
						default:
							{
								uvAnim = new UVAnimNormal(targetMaterial, importData);
							}
							break;
					}
					
					this.animList.Add(uvAnim);
				}
			}
		}
	}

	/// <summary>
	/// Sets each timer's elapsed time directly; flip and face frames change only when a later
	/// update crosses changeTime, while smooth animators interpolate on every update.
	/// </summary>
	public void Seek(float time)
	{
		if (this.faceAnim != null)
		{
			faceAnim.Seek(time);
		}

		for(int i = 0, size = animList.Count; i < size; ++i)
		{
			animList[i].Seek(time);
		}

		ControllChildren(time, (UVAnimController c, float t) =>
		{
			c.Seek(time);
		});
	}
}
