/*
 * Subclass of SQ_CharacterInfo_Base that only calls the base constructor.
 */
using UnityEngine;


public class SQ_CharacterInfo_SortableCharacterList : SQ_CharacterInfo_Base
{
	//----------------------------------------------
	// Public methods.

	public SQ_CharacterInfo_SortableCharacterList() : base()
	{
	}
}
