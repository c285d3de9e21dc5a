/*
 * Platform-independent push layer that tracks device-token status, decodes silent-push payloads
 * for a caller's callback, and keeps a list of scheduled local pushes. A bit mask filters that
 * list before the subclass's abstract native methods schedule or cancel anything. Init must run
 * first, since it sets the callback and enables both local-push bits; the token listeners then
 * move Status out of Registering. Scheduling adds an entry to LocalPushDataList and calls
 * CheckLocalNotification, which re-sends live entries with the seconds left and drops expired
 * ones.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;

public abstract class BasePush
{
    //--------------
    // define
    //--------------
    public enum eStatus
    {
        None,
        Registering,
        Success,
        Failed,
    }

    // 日付入力
    protected static readonly string FORMAT_DATEPARAM = "yyyy-MM-dd HH:mm:ss";

    //ローカルプッシュID
    //フラグとしても使うので、0bit目に1が入っていることを前提としていることに注意！
    public enum eLocalPush : uint
    {
        /// <summary>
        /// Each ID doubles as its bit in m_LocalPushFlag; bit 0 (Global) is the master switch
        /// tested by CheckPushEnable, so Global must stay 1, and an ID meant as a single flag needs
        /// a bit of its own.
        /// </summary>
        Global = 1,
 
        LocalPushTest = 2,
    }

    /// <summary>
    /// Every eLocalPush value, Global included; DeleteLocalNotification walks this list.
    /// </summary>
    protected static readonly ReadOnlyCollection<eLocalPush> ALL_LOCAL_PUSH_ID = Array.AsReadOnly((eLocalPush[])Enum.GetValues(typeof(eLocalPush)));


    //--------------
    // delegate
    //--------------
    public delegate void RecieveSilentPushCallback( string key, string value );



    //--------------
    // Field
    //--------------
    protected uint m_LocalPushFlag;



    //--------------
    // Propery
    //--------------
    public uint LocalPushFlag
    {
        get{ return m_LocalPushFlag; }
    }

    /// <summary>
    /// Starts at None, the enum default, becomes Registering in Init, then Success or Failed from
    /// the token listeners.
    /// </summary>
    public eStatus Status{ get; protected set; }

    public RecieveSilentPushCallback OnRecieveSilentPushCallback{ protected get; set; }

    public string DeviceToken{ get; protected set; }

    protected List<LocalPushData> LocalPushDataList = new List<LocalPushData>();



    //--------------
    // Method(public)
    //--------------
    public BasePush()
    {
        // Empty rather than null until a token arrives; OnFailedGetDeviceToken resets it to empty.
        DeviceToken = string.Empty;
    }

    //------------------------------
    // プッシュ機能のセットアップと設定
    //
    // ＊引数
    //  onRecieveSilentPush : サイレント(裏で動かす)プッシュが発生したときに呼ばれる関数
    //------------------------------
    public virtual void Init( RecieveSilentPushCallback onRecieveSilentPush )
    {
        // Status stays Registering until a token listener reports; both local-push bits, 1 | 2 =
        // 3, are then enabled.
        Status = eStatus.Registering;
        OnRecieveSilentPushCallback = onRecieveSilentPush;

        //ローカルプッシュの設定がtrueの物を起動
         UpdateFlagOn( (uint)( eLocalPush.Global | eLocalPush.LocalPushTest ) );
    }

    //------------------------------
    // トークン取得のリスナー
    //------------------------------
    public virtual void OnSuccessGetDeviceToken( string token )
    {
        Status = eStatus.Success;
        DeviceToken = token;
    }

    //------------------------------
    // トークン取得のリスナー
    //------------------------------
    public virtual void OnFailedGetDeviceToken( string error )
    {
        Status = eStatus.Failed;
        DeviceToken = string.Empty;
    }

    //------------------------------
    // サイレントプッシュ受け取りのリスナー
    //------------------------------
    public virtual void OnRecieveSilentPush( string dataStr )
    {
        // Decodes the "length:keyvalue" form: for "2:id42" the colon is at 1, the length is 2, the
        // key is "id" and the value is "42". Without a callback the payload is ignored; a string
        // with no colon or a non-numeric prefix makes int.Parse or Substring throw.
        if( OnRecieveSilentPushCallback != null )
        {
            int splitIndex = dataStr.IndexOf( ':' );
            int keyStrLen = int.Parse( dataStr.Substring( 0, splitIndex ) );
            string key = dataStr.Substring( splitIndex + 1, keyStrLen );
            string value = dataStr.Substring( splitIndex + 1 + keyStrLen );
            OnRecieveSilentPushCallback( key, value );
        }
    }



    //------------------------------
    // 有効にするプッシュを指定
    //------------------------------
    public void UpdateFlagOn( uint updateFlag )
    {
        Util.SetBit( ref m_LocalPushFlag, updateFlag );
    }

    //------------------------------
    // 無効にするプッシュを指定
    //------------------------------
    public void UpdateFlagOff( uint updateFlag )
    {
        Util.ResetBit( ref m_LocalPushFlag, updateFlag );
    }

    //------------------------------
    // native(ＯＳづくりの)ローカル通知をセット
    //
    // ＊引数
    //  fireDateStrは
    //  文字列でもセットできるバージョンのSetNativeLocalNotification。
    //------------------------------
    private void SetLocalNotification( int notifyId, string message, string fireDateStr, string sinceDateStr = null )
    {
        // Null or empty strings become DateTime.MinValue, and the DateTime overload then replaces
        // a MinValue since date with the current time; non-empty strings must match
        // FORMAT_DATEPARAM exactly or ParseExact throws FormatException.
        DateTime fireDate = TranslateStringIntoDateTime( fireDateStr, DateTime.MinValue );
        DateTime sinceDate = TranslateStringIntoDateTime( sinceDateStr, DateTime.MinValue );

        //指定された時間でセット
        SetLocalNotification( notifyId, message, fireDate, sinceDate );
    }
    //------------------------------
    // native(ＯＳづくりの)ローカル通知をセット
    //
    // ＊引数
    //  sinceDateを指定しなければ、現在時間でセット。
    //  sinceDateで指定したDateTimeから何時間で再度プッシュがくればいいか計算する
    //------------------------------
    private void SetLocalNotification( int notifyId, string message, DateTime fireDate, DateTime sinceDate = default( DateTime ) )
    {
        // An omitted sinceDate is default(DateTime), which equals DateTime.MinValue, so the delay
        // is then counted from now.
        if( sinceDate.Equals( DateTime.MinValue ) )
        {
            sinceDate = DateTime.Now;
        }

        LocalPushData setup = new LocalPushData( notifyId, message, fireDate, sinceDate );
        LocalPushDataList.Add( setup );

        // Runs before the new push is sent natively, so it also sends the entry just added; the ID
        // then gets set twice, last with the delay counted from sinceDate.
        CheckLocalNotification();

        // Whole seconds from sinceDate to fireDate with the fraction truncated: firing at 10:05:00
        // since 10:00:00 gives 300.
        int fireDelay = (int)fireDate.Subtract( sinceDate ).TotalSeconds;
        SetNativeLocalNotification( notifyId, message, fireDelay );
    }

    //------------------------------
    // 文字列のDateをDataTimeに変換する
    //------------------------------
    private DateTime TranslateStringIntoDateTime( string dateTimeStr, DateTime faildValue )
    {
        if( string.IsNullOrEmpty(dateTimeStr) )
        {
            return faildValue;
        }

        // A null provider makes ParseExact use the current culture.
        return DateTime.ParseExact( dateTimeStr, FORMAT_DATEPARAM, null );
    }

    //------------------------------
    // 無効になっているかどうか
    //------------------------------
    private bool CheckPushEnable( int notifyId )
    {
        //0bit目に1が入っていなければ無効
        if( ( m_LocalPushFlag & (int)eLocalPush.Global ) == 0 )
        {
            return false;
        }

        // Every bit of notifyId must be set: with flag 3, ID 2 gives 3 & 2 = 2 and is enabled;
        // with flag 2 the Global check above already returns false.
        if( ( m_LocalPushFlag & notifyId ) == notifyId )
        {
            return true;
        }

        return false;
    }

    //------------------------------
    // ローカルプッシュ：テスト
    //------------------------------
    [System.Diagnostics.Conditional("CL_DEBUG")]
    public void SetLocalPushTest( int delay )
    {
        // Calls to this method are removed at compile time unless CL_DEBUG is defined; the test
        // push is sent with delay seconds directly and is not stored in LocalPushDataList.
        int notifyId = (int)eLocalPush.LocalPushTest;
        if( CheckPushEnable(notifyId) == false )
        {
            return;
        }

        //通常のローカルプッシュ
        string message = "テストLocal Push";

        SetNativeLocalNotification( notifyId, message, delay );
    }

    //通常通りのローカルプッシュ	
    [System.Diagnostics.Conditional("CL_DEBUG")]
    public void LocalPushTest( int _notifyId, string _message, string _fireDateStr )
    {
        // Goes through the string overload, so the entry is stored and later re-sent or dropped by
        // CheckLocalNotification; also compiled out without CL_DEBUG.
        SetLocalNotification( _notifyId, _message, _fireDateStr );
    }


    //------------------------------
    // すべてのローカルプッシュを取り消す
    //------------------------------
    public void DeleteLocalNotification()
    {
        // Cancels natively only the IDs whose bits are enabled; LocalPushDataList is left
        // unchanged.
        for( int i=0, iLen=ALL_LOCAL_PUSH_ID.Count; i < iLen; ++i )
        {
            int notifyId = (int)ALL_LOCAL_PUSH_ID[i];
            if( CheckPushEnable(notifyId) == true )
            {
                DeleteLocalNotificationWithId( notifyId );
            }
        }
    }

    //------------------------------
    // 残っているローカルプッシュのチェック
    //------------------------------
    public void CheckLocalNotification()
    {
        //ローカルプッシュテストを消去
        DeleteLocalNotificationWithId( (int)eLocalPush.LocalPushTest );

        //新幹線のローカルプッシュチェック
        for( int i = LocalPushDataList.Count; i>0; --i )
        {
            // Walking from the end keeps removals from shifting entries not yet visited.
            int index = i-1;

            //有効で
            if( CheckPushEnable(LocalPushDataList[index].notifyId) == true &&
            //指定時間を過ぎていれば追放
                DateTime.Now > LocalPushDataList[index].fireDate )
            {
                // An entry is dropped only if it is enabled and already past its fire time; other
                // enabled entries are sent to the OS again with the time left to their fire time, and
                // disabled ones are cancelled natively but kept.
                DeleteLocalNotificationWithId( LocalPushDataList[index].notifyId );
                LocalPushDataList.Remove( LocalPushDataList[index] );
            }
            else if( CheckPushEnable(LocalPushDataList[index].notifyId) == true )
            {
                // Seconds left from now, truncated, e.g. a fire time 90.7 s away gives 90.
                int fireDelay = (int)LocalPushDataList[index].fireDate.Subtract( DateTime.Now ).TotalSeconds;
                SetNativeLocalNotification( LocalPushDataList[index].notifyId, LocalPushDataList[index].message, fireDelay );
            }
            else
            {
                DeleteLocalNotificationWithId( LocalPushDataList[index].notifyId );
            }
        }
    }



    //--------------
    // Method(abstract)
    //--------------
    public abstract void Regist();



    //------------------------------
    // ネイティブのローカルプッシュ操作
    //------------------------------
	public abstract int GetNotificationDelay( int notifyId );
    /// <summary>
    /// Implemented per platform; fireDelay is in seconds, as computed from the DateTime differences
    /// above.
    /// </summary>
    public abstract void SetNativeLocalNotification( int notifyId, string message, int fireDelay );
    public abstract void DeleteLocalNotificationWithId( int notifyId );
}
