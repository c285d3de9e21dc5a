/*
 * Reuses Command000019, except that Activate plays the Magic animation.
 */
using UnityEngine;
using ASClientOperations;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// そんちょーしきれい
/// </summary>
public class Command000068 : Command000019
{
    public override void Activate(BattleTeam targetTeam)
    {
        m_Player.PlayPlayerAnimation((int)BattlePlayer.eAction.Magic, false, 1f);
    }
}
