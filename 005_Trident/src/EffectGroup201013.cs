/******************************************************************************************************************/
/*! 
 * @file    EffectGroup201013.cs
 */
/******************************************************************************************************************/

using UnityEngine;
using ASClientOperations.Room.Game.Base;

/// <summary>
/// Only supplies an icon name, leaving all effect handling to BaseEffectGroupAction.
/// </summary>
public class EffectGroup201013 : BaseEffectGroupAction
{
    /**
     *  @brief   アイコン名
     */
    public override string iconName
    {
        // Icon name reported for this group.
        get{ return "icon_st_command_007"; }
    }
}
