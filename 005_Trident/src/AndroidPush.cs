/*
 * Android side of the push layer. It registers the native messaging bridge and the Firebase
 * Messaging handlers once, and hands Firebase tokens to OnSuccessGetDeviceToken. Each received
 * data pair becomes the length-prefixed string that BasePush.OnRecieveSilentPush splits back
 * apart. Scheduling, cancelling and delay queries for local notifications go through static calls
 * on a Java class.
 */
using UnityEngine;
using System;

using Firebase.Messaging;

//Android用
public class AndroidPush : BasePush
{
    //--------------
    // Field
    //--------------
    static bool s_IsRegist = false;
    //--------------
    AndroidJavaClass m_NotificationManager;
    AndroidJavaClass NotificationManager
    {
        get
        {
            if( m_NotificationManager == null )
            {
                // Created on first use and reused by every later local-notification call on this
                // instance.
                m_NotificationManager = new AndroidJavaClass("jp.clinks.lib.notification.NotificationManager");
            }

            return m_NotificationManager;
        }
    }

    //--------------
    // プッシュ受け取りの登録
    //--------------
    public override void Regist()
    {
        // The static flag limits registration to once per process, so the Firebase handlers are
        // never subscribed twice even if several instances call Regist; nothing happens while
        // IsGooglePlayServiceAvaliable returns false.
        if( s_IsRegist == false && NativeCommunicationManager.IsGooglePlayServiceAvaliable() == true )
        {
            AndroidJavaClass jc = new AndroidJavaClass("jp.clinks.lib.push.UnityMessagingManager");
            jc.CallStatic( "regist", "CanvasRoot", "OnRecieveSilentPush" );

            //受け取り登録
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
            s_IsRegist = true;
        }
    }


    //------------------------------
    //前にセットしたローカルプッシュのセット済みの時間を確認
    //------------------------------
    public override int GetNotificationDelay( int notifyId )
    {
        return NotificationManager.CallStatic<int>("getDelayTime", notifyId );
    }

    //ローカルプッシュの消去
    public override void DeleteLocalNotificationWithId( int notifyId )
    {
        NotificationManager.CallStatic( "cancel", notifyId );
    }


    //ローカルプッシュの追加 
    public override void SetNativeLocalNotification( int notifyId, string message, int fireDelay )
    {
        AndroidJavaObject data = new AndroidJavaObject( "jp.clinks.lib.notification.NotificationData", notifyId, message, fireDelay );
        NotificationManager.CallStatic( "send", data );
    }


    //--------------
    // プッシュ受け取り用(各タイミング)
    //--------------

    //サーバ登録トークンの受け取り
    void OnTokenReceived(object sender,System.EventArgs e)
    {
        TokenReceivedEventArgs tokenReceivedEventArgs = e as TokenReceivedEventArgs;
        OnSuccessGetDeviceToken(tokenReceivedEventArgs.Token); 
    }

    //プッシュ通知受け取り
    void OnMessageReceived(object sender,System.EventArgs e)
    {
        MessageReceivedEventArgs messageReceivedEventArgs = e as MessageReceivedEventArgs;
        if( messageReceivedEventArgs.Message.Data != null )
        {
			foreach( var element in messageReceivedEventArgs.Message.Data )
			{
                // The key length goes first so the receiver can cut key from value even when
                // either contains a colon, e.g. key "type" with value "a:b" becomes "4:typea:b".
                string dataStr = element.Key.Length + ":" + element.Key + element.Value;
                OnRecieveSilentPush( dataStr );
			}
        }
    }
}
