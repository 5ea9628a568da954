/*
 * Defines the voice group table as a ScriptableObject list of rows linking chara_id and voice_key
 * to a voice_id. The table's Init and CheckAlteration call each row's method of the same name in
 * list order with one shared cheat log.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;
public class voice_group_VOs : ScriptableObject {
    public List<voice_group_VO> elements = new List<voice_group_VO>();

    public voice_group_VOs() {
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
	public class voice_group_VO  {
		public string chara_id;
		public string voice_key;
		public string voice_id;

		public voice_group_VO() {
		}
		


		public void Init() {
		}

		public void CheckAlteration(ref CheatLogString cheatLog) {
		}
	}
