/*
 * Maps a dungeon kind number to a subclass that carries that dungeon's model IDs and name prefix.
 * CreateInstance builds the class name from the number and instantiates the class by reflection.
 * The base class supplies zero IDs and an empty prefix.
 */
using System;
using UnityEngine;
using UnityUI;

/// <summary>
/// CreateInstance finds this class by its name, so renaming it disconnects it from its kind number.
/// </summary>
public class Dungeon1000001 : DungeonBehaviour
{
    public override uint modelId
    {
        get
        {
            return 100U;
        }
    }

    public override uint treasureModelId
    {
        get
        {
            return 800U;
        }
    }

    public override string prefix
    {
        get
        {
            return "Cave";
        }
    }
}

public class Dungeon1000002 : DungeonBehaviour
{
    public override uint modelId
    {
        get
        {
            return 200U;
        }
    }

    public override uint treasureModelId
    {
        get
        {
            return 900U;
        }
    }

    public override string prefix
    {
        get
        {
            return "Jungle";
        }
    }
}

public class Dungeon1000003 : DungeonBehaviour
{
    public override uint modelId
    {
        get
        {
            return 300U;
        }
    }

    public override uint treasureModelId
    {
        get
        {
            return 1000U;
        }
    }

    public override string prefix
    {
        get
        {
            return "Phenix";
        }
    }
}

public class Dungeon1000004 : DungeonBehaviour
{
    public override uint modelId
    {
        get
        {
            return 400U;
        }
    }

    public override uint treasureModelId
    {
        get
        {
            return 1100U;
        }
    }

    public override string prefix
    {
        get
        {
            return "Poseidon";
        }
    }
}

/// <summary>
/// ダンジョン毎のギミックの振る舞い定義用クラス。
/// </summary>
public class DungeonBehaviour
{

    /// <summary>
    /// 通常宝箱に設定されているThunderの走行モデルID
    /// 何か通常宝箱自体に変更がある場合は更新の必要性あり。
    /// 周期的に更新を行わない場合、本来のモデルではなく、本IDのThunderが出現する。
    /// </summary>
    public virtual uint modelId
    {
        get
        {
            return 0U;
        }
    }

    /// <summary>
    /// 特大宝箱に設定されているThunderの走行モデルID 
    /// 何か特大宝箱自体に変更がある場合は更新の必要性あり。
    /// 周期的に更新を行わない場合、本来のモデルではなく、本IDのThunderが出現する。
    /// </summary>
    public virtual uint treasureModelId
    {
        get
        {
            return 0U;
        }
    }

    /// <summary>
    /// 対象ダンジョン名のプレフィックス
    /// </summary>
    public virtual string prefix
    {
        get
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The kind is zero-padded to seven digits: 1000003 gives Dungeon1000003, and 42 gives
    /// Dungeon0000042. Type.GetType with a bare name searches only the calling assembly and the
    /// core library, and no match leaves the result null, so callers must handle null.
    /// </summary>
    public static DungeonBehaviour CreateInstance(uint dungeonKind)
    {
        DungeonBehaviour dungeonActiveObject = null;

        // ギミックを定義したクラスのインスタンスを作成
        Type dangeonActiveObjectType = Type.GetType(string.Format("Dungeon{0:0000000}", dungeonKind));

        if (dangeonActiveObjectType != null)
        {
            // Needs a public parameterless constructor, which each subclass here has by default.
            object instance = Activator.CreateInstance(dangeonActiveObjectType);
            if (instance != null)
            {
                dungeonActiveObject = (DungeonBehaviour)instance;
            }
        }

        return dungeonActiveObject;
    }
}
