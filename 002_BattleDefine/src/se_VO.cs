/*
 * Defines the sound effect table as a ScriptableObject list of se_VO rows. The table's Init and
 * CheckAlteration call the same-named method on each row in list order, sharing one cheat log
 * passed by reference.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;
public class se_VOs : ScriptableObject {
    public List<se_VO> elements = new List<se_VO>();

    public se_VOs() {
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
	public class se_VO  {
		public string chara_id;
		public int id;
		public float end_time;
		public string voice_key;
		public string se_id;
		public float volume;
		public float pitch;
		public int type;

		public se_VO() {
		}
		


		public void Init() {
		}

		public void CheckAlteration(ref CheatLogString cheatLog) {
		}
	}
