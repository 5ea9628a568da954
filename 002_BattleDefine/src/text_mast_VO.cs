/*
 * Defines the text table as a ScriptableObject list of text_mast_VO rows, each pairing an id with
 * a text_ja string. Init and CheckAlteration run the row methods of the same name over every
 * element in order.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;
public class text_mast_VOs : ScriptableObject {
    public System.Collections.Generic.List<text_mast_VO> elements = new System.Collections.Generic.List<text_mast_VO>();

    public text_mast_VOs() {
    }
	
	
	public void Init ()
	{
		for( int i = 0 ; i < this.elements.Count ; i++ )
		{
			this.elements[ i ].Init();
		}
	}
	
	
	public void CheckAlteration ( ref CheatLogString cheatLog )
	{
		for( int i = 0; i < this.elements.Count; i++ )
		{
			this.elements[ i ].CheckAlteration( ref cheatLog );
		}
	}
}

	[Serializable]
	public class text_mast_VO {
		public string id;
		public string text_ja;

		public text_mast_VO() {
		}



		public void Init() {
		}

		public void CheckAlteration(ref CheatLogString cheatLog) {
		}
	}
