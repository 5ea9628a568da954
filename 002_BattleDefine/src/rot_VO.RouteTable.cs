/*
 * Defines the route table as a ScriptableObject holding a list of rot_VO rows. Init and
 * CheckAlteration forward to every row in list order, and every row works on the same cheat log
 * passed by reference.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;
public class rot_VOs : ScriptableObject {
    public List<rot_VO> elements = new List<rot_VO>();

    public rot_VOs() {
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

	public partial class rot_VO  {
		public string chapter_id;
		public string quest_id;
		public string route_id;
		public int route_num;
		public string conditions_type;
		public GuardString conditions_value;
		public string TextMess;
		public GuardInt width;
		public GuardInt height;


		public rot_VO() {
		}
	}
