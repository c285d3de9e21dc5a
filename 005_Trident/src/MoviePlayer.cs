/*
 * Plays a CriMana movie material on one GameObject and shows it through a RawImage. The CPK form
 * of Initialize starts BindCpk, which keeps m_LoadEndFlag true until the bind finishes.
 * MovieStartCoru waits on that flag, then sets the file and plays, and reveals the image only
 * after the player reports Playing. Update watches the player status to replay or to run the
 * callback on end or error. CallBack clears the stored action before running it, so each stored
 * callback runs at most once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CriMana;
using System;

public class MoviePlayer : MonoBehaviour {

	CriManaMovieMaterial m_CriPlayer;
	/// <summary>
	/// Gets the component, or adds it on first use, so callers never see null.
	/// </summary>
	public CriManaMovieMaterial criPlayer
	{
		get
		{
			if (m_CriPlayer == null) {
				m_CriPlayer = this.gameObject.GetComponent<CriManaMovieMaterial>();
				if(m_CriPlayer == null ){
					m_CriPlayer = this.gameObject.AddComponent<CriManaMovieMaterial>();
				}
			}
			return m_CriPlayer;
		}
	}

	RawImage m_Image;
	RawImage image {
		get {
			if( m_Image == null ) {
				m_Image = gameObject.GetComponent<RawImage>();
				if(m_Image == null) {
					m_Image = gameObject.AddComponent<RawImage>();
				}
			}
			return m_Image;
		}
	}

	public CriMana.Player.Status status {
		get { return criPlayer.player.status; }
	}
	
	/// <summary>
	/// 0 means nothing is bound; UnbindCpk relies on this.
	/// </summary>
	uint m_BindId;
	CriFsBinder m_Binder;
	string m_CpkPath;
	string m_MovieName;
	System.Action m_Callback;
	/// <summary>
	/// True only while a CPK bind request is pending; MovieStartCoru waits on it.
	/// </summary>
	bool m_LoadEndFlag;

	bool m_Loop;



	void Update () {
		// Reads the field rather than the criPlayer property, so Update does not add a component
		// before the movie is set up.
		if( m_CriPlayer == null ){
			return;
		}

		switch (m_CriPlayer.player.status) 
		{
		case CriMana.Player.Status.PlayEnd:
			// With loop set, Play is issued again on PlayEnd, in addition to the player.Loop flag
			// set in MovieStartCoru.
			if( m_Loop ){
				m_CriPlayer.Play();
			} else {
				CallBack();
			}
			break;
		case CriMana.Player.Status.Error:
				Debug.LogError("！！！動画再生エラー！！！");
				// driMana内部でエラーですので、コールバック呼んでやる
				CallBack();
			break;
		}
	}


    /// <summary>
    /// Runs the callback only if no earlier stop, end or error has already consumed it.
    /// </summary>
    void OnDestroy()
    {
        UnbindCpk();
        CallBack();
        m_Binder = null;
    }

	
	public void Initialize(string usmName, string pathCpk, System.Action CallBack, float volume = 1.0f)
    {
        m_Binder = new CriFsBinder();
		m_Callback = CallBack;
		m_MovieName = usmName;
		m_CpkPath = pathCpk;

		criPlayer.player.SetVolume( volume );
        StartCoroutine("BindCpk");

		// 非表示で初期化（こうしないと自動再生した瞬間1秒くらい動画が表示されるため）
		image.enabled = false;

    }

	// ムービー再生用途で利用するのでcpkを使わない場合はこちらを使用すると良い。
	public void Initialize(string path, System.Action CallBack, float volume = 1.0f)
	{
		// A null binder makes SetFile treat m_MovieName as the full file path. With the flag
		// false, MovieStartCoru does not wait.
		m_Binder = null;
		m_Callback = CallBack;
		m_MovieName = path;

		m_LoadEndFlag = false;
		criPlayer.player.SetVolume( volume );

		// 非表示で初期化（こうしないと自動再生した瞬間1秒くらい動画が表示されるため）
		image.enabled = false;
	}
    

    IEnumerator BindCpk()
    {
		// Set before the request is issued, so a MovieStart call made meanwhile waits for the
		// bind.
		m_LoadEndFlag = true;
        CriFsBindRequest request = CriFsUtility.BindCpk(m_Binder, m_CpkPath);
        yield return request.WaitForDone(this);
		m_LoadEndFlag = false;

        if (request.error == null)
        {
            m_BindId = request.bindId;
            Debug.Log("Completed to bind CPK. (path=" + m_CpkPath + ")");
        }
        else
        {
            // On failure the ID stays 0, so UnbindCpk skips it; MovieStartCoru still proceeds once
            // the flag clears.
            m_BindId = 0;
            Debug.LogWarning("Failed to bind CPK. (path=" + m_CpkPath + ")");
        }
    }


    public void UnbindCpk()
    {
        if (m_BindId > 0)
        {
            CriFsBinder.Unbind(m_BindId);
            m_BindId = 0;
        }
    }

    /// <summary>
    /// 動画のサイズを設定する。
    /// </summary>
    /// <param name="size"> 動画サイズ。</param>
    public void SetSize(Vector2 size)
    {
		image.rectTransform.sizeDelta = size;
    }

	public void MovieStart(bool loop) {
		if( criPlayer.player.status == CriMana.Player.Status.Playing ){
			Debug.LogError("Movie already played.");
			return;
		}
			
		StartCoroutine(MovieStartCoru(loop));

	}

	IEnumerator MovieStartCoru( bool loop ) {


	
		// バインドが終了する＝動画ファイルのアクセス許可が出る
		while (m_LoadEndFlag) {
			// A zero-second wait resumes on the next frame.
			yield return new WaitForSeconds(0f);
		}
			
		criPlayer.player.SetFile(m_Binder, m_MovieName);
		m_Loop = loop;
		criPlayer.player.Loop(loop);

		criPlayer.Play();

		while (criPlayer.player.status != CriMana.Player.Status.Playing ) {
			yield return null;
		}
		// 動画使用時のマテリアルに変更
		image.material = criPlayer.material;

		// ここちょっと待たないと、Quadに映像が反映されていない
		yield return new WaitForSeconds(0.1f);
		// 再生開始に出現させる
		image.enabled = true;
			
	}

    /// <summary>
    /// 動画の再生を止める
    /// </summary>
    public void MovieStop()
    {

		criPlayer.Stop();
		CallBack();
    }

	/// <summary>
	/// The callback is cleared before running, so a stop followed by OnDestroy does not call it
	/// twice.
	/// </summary>
	void CallBack()
    {
		System.Action callback = m_Callback;
		m_Callback = null;
		if (callback != null) { 
			callback (); 
		}
	}

    /// <summary>
    /// 動画を一時停止する。
    /// </summary>
    public void MoviePause()
    {
		if( criPlayer.player.status != CriMana.Player.Status.Playing ){
			Debug.LogError("Movie not Playing");
			return;
		}
		// Toggles the pause state; the call is refused unless the status is Playing.
		criPlayer.Pause(!criPlayer.player.IsPaused());
    }

    /// <summary>
    /// メモリの解放を行う。
    /// </summary>
	public void MovieRelease    ()
    {
        // Only when a player component exists. MovieStop here also consumes the callback.
        if (m_CriPlayer != null)
        {
            MovieStop();
            MonoBehaviour.Destroy(m_CriPlayer);
        }

        UnbindCpk();
    }
}
