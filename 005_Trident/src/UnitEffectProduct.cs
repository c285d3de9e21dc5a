using UnityEngine;
using System;
using System.Collections.Generic;

public class UnitEffectProduct : MonoBehaviour
{
	protected readonly float START_WAIT = 0.1f;

	[SerializeField]
	protected Transform m_ModelParent;
	protected GameObject m_TextEffectObj;
	protected GameObject m_TextEffect;
	protected GameObject m_BrightEffectObj;
	protected GameObject m_BrightEffect;
	protected GameObject m_CharaObj;

	private Action m_CallbackFinish;
	protected bool m_IsActive = false;

	protected AnimationController m_AnimController;
	protected bool m_ScriptActive = false;
	protected AnimationData mDefaultAnimData;
	protected List<string> m_AnimationNames = new List<string>();

	protected string m_LoadAssetBundleName = null;

	void Start()
	{
		this.gameObject.SetActive(m_ScriptActive);
		this.SubStart();
	}

	protected virtual void SubStart()
	{

	}

	void Update()
	{
		if (m_IsActive)
		{
			if (m_AnimController != null)
			{
				m_AnimController.Update();
			}
		}
		this.SubUpdate();
	}

	protected virtual void SubUpdate()
	{

	}

	void OnDestroy()
	{
		this.SubDestroy();
		this.DeleteModelData();
	}

	protected virtual void SubDestroy()
	{

	}

	public void Startup(GameObject _3dObj, Action _finish)
	{
		Startup(_3dObj, true, _finish);
	}

	public void Startup(GameObject _3dObj, bool _duplicate, Action _finish)
	{
		m_ScriptActive = true;
		this.gameObject.SetActive(m_ScriptActive);

		m_CallbackFinish = _finish;
		m_IsActive = true;

		if (_duplicate)
		{
			m_CharaObj = GameObject.Instantiate(_3dObj);
		}
		else
		{
			m_CharaObj = _3dObj;
		}

		ApplyShader(m_CharaObj);

		Transform _trans = m_CharaObj.transform;
		_trans.SetParent(m_ModelParent);
		_trans.SetScale(150f);
		_trans.SetRot(0, 0, 0);
		_trans.SetPos(new Vector3(0, 0, 300));

		// AnimationControllerの補助となるデータ ---
		m_AnimationNames.Clear();
		Animation _anim = m_CharaObj.GetComponent<Animation>();
		foreach (AnimationState _state in _anim)
		{
			m_AnimationNames.Add(_state.name);
		}
		string _animName = "idle";
		if (!m_AnimationNames.Contains(_animName)) _animName = "idel";
		mDefaultAnimData = new AnimationData(_animName, WrapMode.Loop);

		m_AnimController = new AnimationController(
			_anim,
			mDefaultAnimData,
			new Dictionary<string, AnimationController.ePermission>(),
			AnimationController.ePermission.Any
		);
		m_AnimController.GetAnimationNameFunction = delegate(string n) { return n; };
	}

	protected virtual void EffectProductFinish()
	{
		this.gameObject.SetActive(false);

		m_IsActive = false;

		DeleteModelData();

		if (m_CallbackFinish != null)
		{
			m_CallbackFinish();
		}
	}

	private void DeleteModelData()
	{
		DeleteCharaModel();
		m_AnimController = null;
	}

	protected void ApplyShader(GameObject obj)
	{
		Renderer[] _rTrans = obj.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer _renderer in _rTrans)
		{
			foreach (Material _mat in _renderer.materials)
			{
				_mat.shader = Shader.Find("Custom/ToonCharacterChangeableColor");
			}
		}
	}

	private void DeleteCharaModel()
	{
		if (!string.IsNullOrEmpty(m_LoadAssetBundleName))
		{
#if UNITY_EDITOR
			TorokkoResource.Release(m_LoadAssetBundleName, true);
#else
			TorokkoResource.Release(m_LoadAssetBundleName);
#endif
			m_LoadAssetBundleName = null;
		}

		if (m_CharaObj != null)
		{
			Renderer _r = m_CharaObj.GetComponentInChildren<Renderer>();
			if (_r != null && _r.materials != null)
			{
				foreach (Material _mat in _r.materials)
				{
					DestroyImmediate(_mat);
				}
			}

			DestroyImmediate(m_CharaObj);
			m_CharaObj = null;
		}
	}

	protected GameObject LoadEffect(string path)
	{
		return Resources.Load(path, typeof(GameObject)) as GameObject;
	}
}
