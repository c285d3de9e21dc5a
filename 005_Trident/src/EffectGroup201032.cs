using UnityEngine;
using ASClientOperations.Room.Game.Base;
using ASBattleMasterData;


/// <summary>
/// エコーダウンブラスト(ID:20103201).
/// </summary>
public class EffectGroup201032 : BaseEffectGroupAction
{
}
