public class DebugCommandCommon : DebugCommandBase
{
    //=========================================================================
    //	Constructor/Destructor
    //=========================================================================
    /// <summary>コンストラクタ</summary>
    public DebugCommandCommon()
    {
    }

    //=========================================================================
    //	Method
    //=========================================================================
    /// <summary>コマンドの登録名を取得</summary>
    public override string GetName()
    {
        return ("common");
    }

    /// <summary>更新処理(※システムが走っている間は常時実行されます)</summary>
    public override void UpDate(float fDeltaTime)
    {
    }

    /// <summary>ImGUI設置関数</summary>
    public override void OnGui()
    {
    }

    /// <summary>呼ばれた際の処理</summary>
    public override bool OnMessage(string[] args)
    {
        switch (args[0])
        {
            //-------------------------------------------------------------
            //	シーン遷移
            //-------------------------------------------------------------
            case "LoadLevel":
                if (args.Length >= 2)
                {
                    App.LoadLevel(args[1]);
                    return true;
                }
                break;

            case "LoadLevelAsync":
                if (args.Length >= 2)
                {
                    App.LoadLevelAsync(args[1]);
                    return true;
                }
                break;

            case "LoadLevelAdditive":
                if (args.Length >= 2)
                {
                    App.LoadLevelAdditive(args[1]);
                    return true;
                }
                break;

            case "LoadLevelAdditiveAsync":
                if (args.Length >= 2)
                {
                    App.LoadLevelAdditiveAsync(args[1]);
                    return true;
                }
                break;

            case "DebugLogEnable":
                if (args.Length >= 2)
                {
                    if (args[1] == "true")
                    {
#if ENABLE_TORQUE_LOG
                        TorqueDebug.enableDebugLog = true;
#endif
                    }
                    else
                    {
#if ENABLE_TORQUE_LOG
                        TorqueDebug.enableDebugLog = false;
#endif
                    }
                    return true;
                }
                break;

            case "DrawLog":
                if (args.Length >= 2)
                {
#if ENABLE_TORQUE_LOG
                    if (args[1] == "true")
                    {
                        TorqueDebug.openDrawTorqueLOGFlg = true;
                    }
                    else
                    {
                        TorqueDebug.openDrawTorqueLOGFlg = false;
                    }
#endif
                    return true;
                }
                break;
        }

        return (false);
    }
}
