/*
 * Tracks the command objects spawned in a battle and passes server events to them: create,
 * reservation start, execution, hide and removal, finding each object by its object index or by a
 * reservation index through linear search. Per-ID behaviour classes are resolved by reflection
 * from the name CommandObject plus the six-digit id; SetCommandObjectAction registers one once and
 * preloads its effects. Created objects get a fresh behaviour only if their id was registered
 * first. Objects leave the list through their destroy listener, Update refreshes every object's
 * data from the game controller, and Clear destroys all objects and forgets registrations.
 */
using System;
using System.Collections.Generic;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class CommandObjectObserver
{
    /// <summary>
    /// Live objects in creation order; both Find methods return the first match here.
    /// </summary>
    private List<BattleCommandObject> m_CommandObjectList;
    /// <summary>
    /// Keyed by the numeric command object id; holds one registered instance per id, used for the
    /// appear offset and as the registered-or-not check.
    /// </summary>
    private Dictionary<uint, BaseCommandObjectAction> m_CommandObjectActionDict = new Dictionary<uint, BaseCommandObjectAction>();

    public CommandObjectObserver()
    {
        m_CommandObjectList = new List<BattleCommandObject>();
    }

    /// <summary>指定したCommandObjectIDのオブジェクトを生成する</summary>
    private BattleCommandObject CreateCommandObject(CommandObjectID commandObjectId, CommandObject data)
    {
        // The prefab is loaded from Resources on every creation, and the object is added to the
        // list before its setup.
        var loadObject = Resources.Load<BattleCommandObject>("Battle/CommandObject/BattleCommandObject");
        BattleCommandObject obj = GameObject.Instantiate<BattleCommandObject>(loadObject);

        m_CommandObjectList.Add(obj);

        // Execute creates objects with null data, which leaves the player unset and passes null
        // into SetCommandObjectData.
        if (data != null)
        {
            BattleTeam team = SingletonMonoBehaviour<BattleManager>.Instance.GetTeamById(data.TeamId);

            if (team != null)
            {
                BattlePlayer player = team.GetPlayerByUserId(data.UserId);

                obj.SetPlayer(player);
            }
        }

        obj.SetCommandObjectData(data);
        // A new behaviour instance per object, or null if the id was never registered.
        obj.SetCommandObjectBehaviourData(GetCommandObjectAction(commandObjectId));
        // The object removes itself from the list before its GameObject is destroyed, so later
        // searches no longer find it.
        obj.SetOnDestroyListener((target) =>
        {
            m_CommandObjectList.Remove(target);
            GameObject.DestroyImmediate(target.gameObject);
        });

        obj.InitObject();

        return obj;
    }

    /// <summary>CommandObjectが作成された際の処理を行う</summary>
    public void Create(CommandObject data)
    {
        this.CreateCommandObject(data.CommandObjectId, data);
    }

    /// <summary>CommandObjectが非表示になった際の処理を行う</summary>
    public void Hide(CommandObject data)
    {
        // Events for an object index that is not live are ignored.
        BattleCommandObject commandObject = this.FindCommandObjectByIndex(data.CommandObjectIndex);
        if (commandObject == null) { return; }

        commandObject.NotifyHide();
    }

    /// <summary>CommandObjectの予約が開始された際の処理を行う</summary>
    public void Activate(CommandObject data, CommandObjectReservation reserveData)
    {
        // Creates the object if the reservation arrives first, then records the reservation index
        // so Execute and RemoveReservation can find it later.
        BattleCommandObject commandObject = this.FindCommandObjectByIndex(data.CommandObjectIndex);
        if (commandObject == null)
        {
            // インスタンス作成が行われていない場合はここで作成を行う
            commandObject = this.CreateCommandObject(data.CommandObjectId, data);
        }

        commandObject.AddReservationIndex(reserveData.CommandObjectReservationIndex);
    }

    /// <summary>CommandObjectが実行された際の処理を行う</summary>
    public void Execute(CommandObjectExecuteData data)
    {
        // Looks up by reservation index, not object index; if none matches, a new object is built
        // with no CommandObject data.
        BattleCommandObject commandObject = this.FindCommandObjectByReservationIndex(data.commandObjectReservationIndex);
        if (commandObject == null)
        {
            // インスタンス作成が行われていない場合はここで作成を行う
            commandObject = this.CreateCommandObject(data.commandObjectId, null);
        }

        commandObject.NotifyExecute(data);
    }

    /// <summary>
    /// Does nothing if no live object holds this reservation index.
    /// </summary>
    public void RemoveReservation(CommandObjectReservation reserveData)
    {
        BattleCommandObject commandObject = this.FindCommandObjectByReservationIndex(reserveData.CommandObjectReservationIndex);
        if (commandObject == null){ return; }

        commandObject.RemoveReservationIndex(reserveData.CommandObjectReservationIndex);
    }

    public void Remove(CommandObject data, RemoveCondition removeCon)
    {
        BattleCommandObject commandObject = this.FindCommandObjectByIndex(data.CommandObjectIndex);
        if (commandObject == null) { return; }

        // Every listed condition calls NotifyRemove; any RemoveCondition value not listed leaves
        // the object untouched.
        switch (removeCon)
        {
            // 効果時間の経過
            case RemoveCondition.TIMEOUT:
            case RemoveCondition.BREAK:
            // 先頭プレイヤーが通過した場合
            case RemoveCondition.FirstPass:
                commandObject.NotifyRemove();
                break;
            // 被弾
            case RemoveCondition.EXECUTION:
            // 常時発動
            case RemoveCondition.Constant:
                commandObject.NotifyRemove();
                break;
        }
    }

    /// <summary>CommandObjectの更新処理を行う</summary>
    public void Update(GameCtrlBase ctrl)
    {
        // Each object's data is reloaded from the controller by its object index before
        // UpdateObject runs.
        for (int i = 0; i < m_CommandObjectList.Count; i++)
        {
            var commandObject = m_CommandObjectList[i];
            CommandObject content = ctrl.GetCommandObject(commandObject.commandObjectIndex);
            commandObject.SetCommandObjectData(content);
            commandObject.UpdateObject();
        }
    }

    /// <summary>生成したCommandObjectを削除する</summary>
    public void Clear()
    {
        // Walks from the end and skips null slots, then empties the list and the registrations.
        for (int i = m_CommandObjectList.Count - 1; i >= 0 ; i--)
        {
            if(m_CommandObjectList[i] != null)
            {
                GameObject.DestroyImmediate(m_CommandObjectList[i].gameObject);
                m_CommandObjectList[i] = null;
            }
        }
        m_CommandObjectList.Clear();
        // After a Clear, SetCommandObjectAction must be called again before new objects get
        // behaviours.
        m_CommandObjectActionDict.Clear();
    }

    /// <summary>引数で指定したIDが持つ独自処理をディクショナリに登録する</summary>
    public void SetCommandObjectAction(CommandObjectID commandObjectId)
    {
        // The first registration of an id wins; later calls return early.
        uint commandObjectIdNum = (uint)commandObjectId;
        if (m_CommandObjectActionDict.ContainsKey(commandObjectIdNum))
        {
            // 2回目以降は登録をしない.
            return;
        }
        // The 000000 format zero-pads to six digits, so id 12 looks up the type
        // CommandObject000012. If no such type is found nothing is stored, so a later call tries
        // again.
        Type act = System.Type.GetType(string.Format("CommandObject{0:000000}", commandObjectIdNum));
        if (act == null)
        {
            return;
        }

        object actObj = System.Activator.CreateInstance(act);
        if (actObj == null)
        {
            return;
        }

        // Throws InvalidCastException if the type does not derive from BaseCommandObjectAction.
        BaseCommandObjectAction action = (BaseCommandObjectAction)actObj;
        m_CommandObjectActionDict[commandObjectIdNum] = action;

        // Preloads the effects the behaviour names, using its own choice of load source.
        SingletonMonoBehaviour<BattleEffectManager>.Instance.LoadSingleEffects(action.GetEffectPaths(), action.DoLoadFromResources());
    }

    /// <summary>指定したCommandObjectが持つ独自処理を取得する</summary>
    private BaseCommandObjectAction GetCommandObjectAction(CommandObjectID commandObjectId)
    {
        var commandObjectIdNum = (uint)commandObjectId;
        // The dictionary only answers whether the id is registered; each call builds a new
        // instance by reflection so objects do not share behaviour state.
        if (m_CommandObjectActionDict.ContainsKey(commandObjectIdNum))
        {
            // コマンドオブジェクトIDからクラスを取得する
            Type act = System.Type.GetType(string.Format("CommandObject{0:000000}", commandObjectIdNum));

            // 返却値がビヘイビアではなく、インスタンスになってしまうため.
            object actObj = System.Activator.CreateInstance(act);

            return (BaseCommandObjectAction)actObj;
        }
        return null;
    }

    /// <summary> 生成オフセット値を取得する </summary>
    public Vector3 GetAppearOffset(CommandObjectID commandObjectId)
    {
        BaseCommandObjectAction commandObjectAction = null;

        // Reads the registered instance; an unregistered id falls back to the standard poison ball
        // offset.
        this.m_CommandObjectActionDict.TryGetValue( (uint)commandObjectId, out commandObjectAction );

        if(commandObjectAction == null)
        {
            // 指定するCommandObjectが定義されていない場合は標準の毒ボールのオフセットを適用する
            return TorokkoConst.POISON_BALL_APPEAR_OFFSET;
        }

        return commandObjectAction.appearOffset;
    }

    /// <summary>CommandObjectのインデックスから検索する</summary>
    private BattleCommandObject FindCommandObjectByIndex(uint commandObjectIndex)
    {
        // Linear search that returns the first live object with this index, or null.
        for (int i = 0; i < m_CommandObjectList.Count; i++)
        {
            var commandObject = m_CommandObjectList[i];

            if(commandObject.commandObjectIndex == commandObjectIndex)
            {
                return commandObject;
            }
        }

        return null;
    }
    
    /// <summary>コマンドオブジェクト予約のインデックスから検索する</summary>
    private BattleCommandObject FindCommandObjectByReservationIndex(uint commandObjectReservationIndex)
    {
        for (int i = 0; i < m_CommandObjectList.Count; i++)
        {
            var commandObject = m_CommandObjectList[i];

            // The first object whose reservation set holds the index wins, or null if none does.
            if (commandObject.ContainsReservationIndex(commandObjectReservationIndex))
            {
                return commandObject;
            }
        }

        return null;
    }
}
