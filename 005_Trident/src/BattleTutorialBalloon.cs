using UnityEngine;
using MasterParameterExtension;


/// <summary>
/// Adds nothing to TutorialBalloonBase.
/// </summary>
public class BattleTutorialBalloon : TutorialBalloonBase
{
	
}
