/*
 * An effect group that plays a timed effect above the team, drawn from an image asset registered
 * under the same key the effect is played with. It plays move control sound variants 1 to 4, the
 * first at once and the rest at 0.8, 1.9 and 2.8 seconds, all skipped when isSync is true.
 */
using ASBattleMasterData;
using ASClientOperations.Room.Game.Base;
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

public class EffectGroup101004 : BaseEffectGroupAction
{

    /// <summary>
    /// Used both as the effect code and as the key in GetEffectPaths, so the loaded asset and the
    /// played effect match.
    /// </summary>
    private const int KEY_EFFECT_ID = 10100401;
    public EffectGroup101004() : base()
    {
    }

    /// <summary>
    /// Tells the loader which source to use for this group's effect paths.
    /// </summary>
    public override bool DoLoadFromResources()
    {
        return false;
    }

    /// <summary> 使用する画像のファイル名を返却します。(キーはコード指定の数値に一致させる) </summary>
    public override Dictionary<int, string> GetEffectPaths()
    {
        // A new dictionary on each call, holding the one key and asset name pair.
        Dictionary<int, string> applyBanAssetPaths = new Dictionary<int, string>();
        applyBanAssetPaths.Add(KEY_EFFECT_ID, "ef_paraDrug_Timer");
        return applyBanAssetPaths;
    }


    protected override void EffectTeam(BattleTeam team, EffectData data, bool isSync)
    {

        // The delayed callbacks capture isSync and team, so each check happens when that delay
        // fires.
        EffectInvoker invoker = SingletonMonoBehaviour<BattleEffectManager>.Instance.PlayEffect(
         SingletonMonoBehaviour<BattleEffectManager>.Instance.GetBuilder()
                .SetCode(KEY_EFFECT_ID)
          .SetRelativePosition(team.CachedTransform, new Vector3(0, 2f, -1.6f))
            .AddOnDelayListener(0.8f, () =>
            {
                if (!isSync){

                    TorokkoSound.PlayEffectSe(EffectGroupID.CHARACTER_MOVE_CONTROL , team.Position, 2);
                }
            })
            .AddOnDelayListener(1.9f, () =>
            {
                if (!isSync)
                {
                    TorokkoSound.PlayEffectSe(EffectGroupID.CHARACTER_MOVE_CONTROL, team.Position, 3);
                }
            })
            .AddOnDelayListener(2.8f, () =>
            {
                if (!isSync)
                {
                    TorokkoSound.PlayEffectSe(EffectGroupID.CHARACTER_MOVE_CONTROL, team.Position, 4);
                }
            })
          );
        // Registered with the base so visibility changes reach it; no Remove override exists, so
        // nothing here stops it early.
        AddEffectInvoker(invoker);

        //時空の呪縛
        if (!isSync)
        {
            // Variant 1 plays at once; variants 2 to 4 come from the delayed listeners above.
            TorokkoSound.PlayEffectSe(EffectGroupID.CHARACTER_MOVE_CONTROL, team.Position, 1);
        }
    }

}
