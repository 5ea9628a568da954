/*
 * Base for extra battle HUD parts: Init binds a player, DisplayUpdate refreshes, and both do
 * nothing unless overridden.
 */
using UnityEngine;

public class BattleExtraUICtrl : MonoBehaviour
{
	public virtual void Init( BattlePlayer a_player )
	{
	}

	public virtual void DisplayUpdate( )
	{
	}
}
