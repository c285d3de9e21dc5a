using UnityEngine;

/// <summary>
/// Empty behaviour with no logic yet.
/// </summary>
public class BattleTutorialAttention : MonoBehaviour
{
	void Start()
	{
	}


	// Update is called once per frame
	void Update ()
	{
	
	}
}
