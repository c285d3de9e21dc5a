/// <summary>
/// Ties the UNIQUE2 animations to the Member_TorokkoB_SP effect group. Beginning the group plays
/// the start animation, either at once or, when resyncing after a reconnect, one frame later
/// through a coroutine on the TorokkoManager singleton. Ending the group plays the end animation,
/// and cancelling resets the player animation to default.
/// </summary>
public class Command000103 : BaseCommandAction
{
	public Command000103()
	{ }

	public override bool IsRelevantEffectGroupId( ASBattleMasterData.EffectGroupID effectGroupId )
	{
        return effectGroupId == ASBattleMasterData.EffectGroupID.Member_TorokkoB_SP;
    }

	protected override void Cancel()
	{
		m_Player.SetAnimationToDefault();
	}

    //-----------------------------------------------------
    /// <summary>
    /// エフェクトグループの開始処理
    /// </summary>
    /// <param name="teamId"></param>
    /// <param name="effectData"></param>
    /// <param name="isSync">再接続時のシンク処理なら true がくる</param>
    protected override void EffectGroupBegin( ulong teamId, ASClientOperations.Room.Game.Base.EffectData effectData, bool isSync )
    {
        if( isSync )
        {
            // Only the sync path is deferred; both paths end up playing the same UNIQUE2_START
            // clip.
            SingletonMonoBehaviour<TorokkoManager>.Instance.StartCoroutine( PlayUnique2LoopAnimCoroutine() );
        }
        else
        {
            m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.UNIQUE2_START );
        }
    }

    protected override void EffectGroupEnd( ASBattleMasterData.EffectGroupID effectGroupId )
    {
        m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.UNIQUE2_END ); //終了モーション再生
    }

    private System.Collections.IEnumerator PlayUnique2LoopAnimCoroutine()
    {
        //m_CastPlayer(Torokko) の Setup と PlayAttack を同フレーム内で行うとアニメーション開始が待ってくれないようなので1フレーム待つ処理。
        yield return null;

        m_Player.PlayPlayerAnimation( PlayerAnimationClipDataKey.UNIQUE2_START );
    }
}
