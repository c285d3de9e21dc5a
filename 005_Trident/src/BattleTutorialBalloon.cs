/*
 * Battle-screen tutorial balloon, inheriting all of TutorialBalloonBase's behaviour.
 */
using UnityEngine;


public class BattleTutorialBalloon : TutorialBalloonBase
{
	
}
