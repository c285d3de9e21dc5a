/*
 * One stamp cell: it turns a stamp string into a stamp number, then loads that stamp's sprite from
 * the battle stamp atlas through an IconResource it owns. It shows a cursor or a disabled cover
 * based on the owner's check result. A click toggles the cursor and reports the cell's list index,
 * or -1 when deselected, to the owner. The IconResource is created on the first Initialize, reused
 * by later ones, and released in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityUI;

//****************************************************************
/* < 制作内容 >
 *  定型文用　アイコンの制作
*/
//****************************************************************
public class UserTemplateStampChangeListItem : MonoBehaviour
{
    // アイコンのステータス
    public enum eIconStatus
    {
        None = 0,       // なし
        Setting,        // 設定済み
        Selected,       // 選択済み
    }
    [SerializeField] GameObject m_Cursor;
    [SerializeField] AlphaSplitImage m_StampImage;
    [SerializeField] GameObject m_StampRoot;
    [SerializeField] GameObject m_DisableObj;                 // 操作無効オブジェクト
    [SerializeField] Text m_DisableText;                      // テキストコンポーネント
    
    private int StampNo;
    private IconResource m_Resource = null;
    private int m_index;
    private bool m_IsActive;
    private System.Action<int> m_CallbackSelect;

    private void OnDestroy()
    {
        if (m_Resource != null)
        {
            m_Resource.Release();
        }
    }

    /// <summary>
    /// SetStamp is called directly and is also given to the IconResource as its callback. While
    /// LoadAtlas returns null, the image is made clear instead of keeping an earlier sprite.
    /// </summary>
    private void SetStamp()
    {
        AlphaSplitAtlas _loadStampAtlas = m_Resource.LoadAtlas(MasterBattleStamp.GetAtlasName());

        if (_loadStampAtlas != null)
        {
            m_StampImage.Atlas = _loadStampAtlas;
            m_StampImage.SetSprite(MasterBattleStamp.GetStampSpriteName(StampNo));
            m_StampImage.ShowingImage.color = Color.white;
        }
        else
        {
            m_StampImage.ShowingImage.color = Color.clear; // 初期化
        }
    }

    /// <summary>
    /// アイコンのセットアップ
    /// </summary>
    public void Initialize(int _index, string _stamp, System.Action<int> _select, System.Func<int, int> _check)
    {
        string _phraseIndex = _stamp;
        m_CallbackSelect = _select;
        m_index = _index;
        // スタンプ番号をセット
        this.StampNo = TorokkoUtil.GetStampNo(_phraseIndex);

        // ファイル名(ついでにフォルダ構造も)指定して読み込み
        if (this.m_Resource == null)
        {
            this.m_Resource = new IconResource(eAssetType.BattleStamp, SingletonMonoBehaviour<TorokkoManager>.Instance, this.SetStamp, null, gameObject);
        }

        // Called right away so a reused cell shows its new StampNo at once; when the atlas is
        // still missing, the image is only cleared.
        SetStamp();

        int _status = _check(m_index);

        m_IsActive = _status == (int)eIconStatus.Selected ? true : false;

        m_Cursor.SetActive(m_IsActive);

        // A Setting result shows the cover only when one is assigned; cells without it skip this
        // step.
        if (m_DisableObj != null)
        {
            bool _disable = _status == (int)eIconStatus.Setting ? true : false;
            string _disable_text = TextGetter.Get("User_Template_Stamp_Setting");

            if (_disable)
            {
                m_DisableObj.SetActive(true);
                m_DisableText.text = _disable_text;
            }
            else
            {
                m_DisableObj.SetActive(false);
            }
        }
    }

    public void CallbackClickIcon()
    {
        this.m_IsActive = this.m_IsActive ? false : true;
        this.m_Cursor.SetActive(this.m_IsActive);
        // Selection reports the cell's list index and deselection reports -1, which
        // TemplateStampEdit's >= 0 checks treat as no pick.
        this.m_CallbackSelect(this.m_IsActive ? m_index : -1);
    }
}
