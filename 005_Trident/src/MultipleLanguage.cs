/*
 * Keeps a Text component's string in sync with TextGetter for the key in m_Key. UpdateText
 * registers OnTextChanged under the current key on the first call. It moves the registration when
 * the key setter has flagged a change, and OnDestroy removes it.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Text))]
public class MultipleLanguage : MonoBehaviour 
{
	[SerializeField]
	private string m_Key;
	public string key{
		get{ return m_Key; }
		set{ 
			m_Key = value; 
			// Flags a change so the next UpdateText moves the registration to the new key.
			mIsKeyChanged = true;
		}
	}

	Text mTxt;
	bool m_IsUpdateRegist = false;
	/// <summary>
	/// Keeps the key that was actually registered, so the old registration can be removed after key
	/// changes.
	/// </summary>
	string mRegistKey;
	bool mIsKeyChanged = true;



	void Awake(){
		if( mTxt == null ) {
			mTxt = this.GetComponent<Text>();
		}

		if( mTxt != null ){
			UpdateText();
		}
	}

	void OnDestroy(){
		// 更新処理停止
		if (m_IsUpdateRegist) {
			TextGetter.RemoveTextUpdater( mRegistKey , OnTextChanged );
			m_IsUpdateRegist = false;
		}
	}

	void Start() {
	}

	
	void Update () {
		UpdateText ();
	}

	void UpdateText(){
		
		if (m_IsUpdateRegist) {
			if(mIsKeyChanged ) {
				TextGetter.RemoveTextUpdater (mRegistKey, OnTextChanged);
				TextGetter.AddTextUpdater (key, OnTextChanged);
				mRegistKey = key;
			}
		} else {
			TextGetter.AddTextUpdater (key, OnTextChanged);
			mRegistKey = key;
			m_IsUpdateRegist = true;
		}

		mIsKeyChanged = false;
	}

	void OnTextChanged( string text ){
		mTxt.text = text;
	}
}
