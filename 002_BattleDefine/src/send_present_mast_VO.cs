/*
 * Defines the send present table as a ScriptableObject list of send_present_mast_VO rows, each
 * with a Menu string, an int param and an id. Init and CheckAlteration on the table call the same
 * method on every row in list order, with one cheat log passed by reference.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;
public class send_present_mast_VOs : ScriptableObject {
    public List<send_present_mast_VO> elements = new List<send_present_mast_VO>();

    public send_present_mast_VOs() {
    }

    public void Init() {
        for ( int i = 0; i < this.elements.Count; i++ ) {
            this.elements[i].Init();
        }
    }

    public void CheckAlteration( ref CheatLogString cheatLog ) {
        for ( int i = 0; i < this.elements.Count; i++ ) {
            this.elements[i].CheckAlteration( ref cheatLog );
        }
    }

}

	[Serializable]
	public class send_present_mast_VO  {
		public string Menu;
		public int param;
		public string id;
		public send_present_mast_VO() {
		}
		


		public void Init() {
		}

		public void CheckAlteration(ref CheatLogString cheatLog) {
		}
	}
