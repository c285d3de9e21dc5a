/*
 * Base for damage-number UI objects. A subclass supplies the animation through SetAnim,
 * UseAnimation and SetEndAnim, while this class keeps a Wait/Using state and the display data.
 * SetDamage with InitData attaches the object to a parent, places it, and applies the initial
 * scale and alphas. It then marks the object Using, so Update drives UseAnimation every frame;
 * Stop returns it to Wait and deactivates it. InitData carries the clamped damage value and the
 * text and outline colours, whose alpha is supplied on each call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public abstract class DamageBase : MonoBehaviour, IBattleDamage
{
    public struct InitData
    {
        /// <summary>
        /// The `: this()` call zero-initialises the struct first, which C# requires before a struct
        /// constructor can assign its auto-properties.
        /// </summary>
        public InitData(int damage, float initTextAlpha, float initScale, Color textColor, float initTextOutlineAlpha = 0.0f, float maxScale = 0.0f, float endScale = 0.0f, Color outLineColor = new Color())
            : this()
        {
            m_fInitTextAlpha = initTextAlpha;
            m_fInitTextOutlineAlpha = initTextOutlineAlpha;
            m_fInitScale = initScale;
            m_fMaxScale = maxScale;
            m_fEndScale = endScale;
            m_TextColor = textColor;
            m_OutLineColor = outLineColor;

            // ダメージ値が限界値を超えているとテキストが崩れるため、最大値を設けておく
            if (damage < 0)
            {
                damage = 0;
            }
            else if (damage > 9999)
            {
                damage = 9999;
            }

            // The damage always ends up in 0..9999: for example, -5 becomes 0 and 12345 becomes
            // 9999.
            m_nDamage = damage;
        }    //INITDATA

        //-----------------------------
        // property
        //-----------------------------
        public int m_nDamage
        {
            get;
            private set;
        }
        public float m_fInitTextAlpha
        {
            get;
            private set;
        }
        public float m_fInitTextOutlineAlpha
        {
            get;
            private set;
        }
        public float m_fInitScale
        {
            get;
            private set;
        }
        public float m_fMaxScale
        {
            get;
            private set;
        }
        public float m_fEndScale
        {
            get;
            private set;
        }
        public Color m_TextColor
        {
            get;
            private set;
        }
        public Color m_OutLineColor
        {
            get;
            private set;
        }


        //テキストの色情報取得用
        public Color GetColor(float alpha)
        {
            // Keeps the stored RGB and replaces only alpha, so subclasses can fade the text
            // without touching its base colour.
            return new Color(m_TextColor.r, m_TextColor.g, m_TextColor.b, alpha);
        }
        //テキストアウトラインの色情報取得用
        public Color GetOutlineColor(float alpha)
        {
            return new Color(m_OutLineColor.r, m_OutLineColor.g, m_OutLineColor.b, alpha);
        }
    }

    private enum eState
    {
        Init,
        Wait,
        Using
    }

    [SerializeField]
    protected Text m_DamageNumberText;          // ダメージのテキスト
    [SerializeField]
    protected Outline m_DamageNumberOutline;    // アウトラインのテキスト
    [SerializeField]
    protected RectTransform m_ObjMoveRoot;      // 移動用のルート

    protected float m_fDelayTime;

    private eState m_eState;
    /// <summary>
    /// Holds the default InitData until SetDamage runs, so before then the colour helpers return
    /// black with the given alpha.
    /// </summary>
    private InitData m_InitData = new InitData();

    /// <summary>
    /// Scales elapsed time in SetDelayTime; 1 is normal speed.
    /// </summary>
    private float m_fSpeedRate = 1;                         // 速度変更倍率


    private void Awake()
    {
        OnAwake();
        // Awake leaves the object in Wait, so Update does nothing until SetDamage with InitData
        // switches it to Using.
        m_eState = eState.Wait;
    }   //Awake()

    private void Update()
    {
        if (m_eState == eState.Using)
        {
            UseAnimation();
        }

        return;
    }   //Update()

    protected virtual void OnAwake() { }
    /// <summary>
    /// 速度倍率設定
    /// </summary>
    /// <param name="speedRate"></param>
    public virtual void SetSpeedRate(float speedRate)
    {
        m_fSpeedRate = speedRate;
    }    //SetSpeedRate()

    /// <summary>
    /// Activates the object and starts the subclass animation but does not change the state;
    /// UseAnimation runs only once SetDamage with InitData has set Using.
    /// </summary>
    public virtual void Play()
    {
        this.gameObject.SetActive(true);
        SetAnim();
    }
    public virtual void Stop()
    {
        m_eState = eState.Wait;
        this.gameObject.SetActive(false);
    }    //Stop()

    public bool IsWait
    {
        get
        {
            return m_eState == eState.Wait;
        }
    }

    protected abstract void UseAnimation();
    protected abstract void SetAnim();
    protected abstract void SetEndAnim();

    protected virtual void Move(Vector3 position, Vector3 rotate, float initScale)
    {
        m_ObjMoveRoot.SetPos(position);
        m_ObjMoveRoot.SetRot(rotate);
        m_ObjMoveRoot.SetScale(initScale);
    }    //Move()
    /// <summary>
    /// Only rewrites the text: unlike the InitData overload, it neither clamps the value nor
    /// changes the state.
    /// </summary>
    public void SetDamage(int damage)
    {
        m_DamageNumberText.text = damage.ToString();
    }
	
    /// <summary>
    /// ダメージ関連データの設定
    /// </summary>
    public virtual void SetDamage(Transform parent, Vector3 position, Vector3 rotate, InitData iniData)
    {
        // Set first so the next Update runs UseAnimation even if the object was waiting.
        m_eState = eState.Using;

        //-----フィールドセット-----
        m_InitData = iniData;

        //ダメージのセット
        SetDamage(m_InitData.m_nDamage);

        //初期化セット
        this.transform.AttachParent(parent);
        this.GetRectTransform().SetRot(Vector3.zero);
        Move(position, rotate, m_InitData.m_fInitScale);
        SetTextAlpha(m_InitData.m_fInitTextAlpha);
        SetTextOutlineAlpha(m_InitData.m_fInitTextOutlineAlpha);
    }   //SetDamage()

    /// <summary>
    /// 徐々に加算して遅延処理を行う(秒数出力)
    /// </summary>
    protected virtual void SetDelayTime(float delay = 0, System.Action callback = null)
    {
        // One accumulator is shared by all calls. Example: with delay 0.5, speedRate 2 and
        // deltaTime 0.125, each call adds 0.25, so the callback fires on the second call and the
        // total resets to 0, dropping any excess. A delay of 0 fires on every call.
        m_fDelayTime += TimeManager.deltaTime * m_fSpeedRate;   //フレームに時間を加算する

        //指定した時間以上だったらコールバックを呼び出してリセット
        if (m_fDelayTime >= delay)
        {
            if (callback != null)
                callback();
            m_fDelayTime = 0;
        }
    }   //SetDelayTime()


    public void SetTextAlpha(float alpha)
    {
        m_DamageNumberText.color = m_InitData.GetColor(alpha);
    }

    public void SetTextOutlineAlpha(float alpha)
    {
        m_DamageNumberOutline.effectColor = m_InitData.GetOutlineColor(alpha);
    }
}
