namespace BattleDefine
{
	/// <summary>
	/// Up to RANDOM_ATTACK_START (8) values run consecutively; 9 is unused.
	/// </summary>
	public enum ENEMY_AI
	{
		NON = 0,
		APPEAR_WAIT,		//	APPEAR(登場待ち	:		出現で状態を待機）
		APPEAR_COOL_TIME,	//	APPEAR(クールタイム	:		クールタイム終了して近づき開始）
		NO_ACTIVE,			//	動かない
		NO_ACTIVE_WALK,			//	動かないが徐々に歩き始める
		WAIT_START,				//	WAIT(開始		:		WAIT終了）
		WAIT,					//	WAIT(待ち		:		移動終了時）
		WALK,					//	WALK(歩き		:		移動終了時）
		RANDOM_ATTACK_START,	//	ATTACK(開始		:		RANDOMで決定→グループ次へ）
		
		/// <summary>
		/// Each action group takes a multiple of ten and holds RUN_TO at +0, START at +1 and WAIT
		/// at +2. ATTACK uses +3 for its cool time.
		/// </summary>
		RUN_TO_ATTACK=10,		//	ATTACK(駆け寄り		:		食らい判定内）
		ATTACK_START,			//	ATTACK(開始		:		WAITと同時）
		ATTACK_WAIT,			//	ATTACK(待ち		:		攻撃終了時）
		ATTACK_COOL_TIME,		//	ATTACK(待ち		:		クールタイム終了時）
		
		/// <summary>
		/// Skill N's group starts at 10 + N*10. For example, SKILL3 is 40 and SKILL8 is 90.
		/// </summary>
		RUN_TO_SKILL=20,	//	SKILL1(駆け寄り	:		食らい判定内）
		SKILL_START,		//	SKILL1(開始		:		WAITと同時）
		SKILL_WAIT,			//	SKILL1(待ち		:		攻撃終了時）
		
		RUN_TO_SKILL2=30,	//	SKILL2(駆け寄り	:		食らい判定内）
		SKILL2_START,		//	SKILL2(開始		:		WAITと同時）
		SKILL2_WAIT,		//	SKILL2(待ち		:		攻撃終了時）

		RUN_TO_SKILL3=40,	//	SKILL3(駆け寄り	:		食らい判定内）
		SKILL3_START,		//	SKILL3(開始		:		WAITと同時）
		SKILL3_WAIT,		//	SKILL3(待ち		:		攻撃終了時）

		RUN_TO_SKILL4=50,	//	SKILL4(駆け寄り	:		食らい判定内）
		SKILL4_START,		//	SKILL4(開始		:		WAITと同時）
		SKILL4_WAIT,		//	SKILL4(待ち		:		攻撃終了時）

		RUN_TO_SKILL5=60,	//	SKILL5(駆け寄り	:		食らい判定内）
		SKILL5_START,		//	SKILL5(開始		:		WAITと同時）
		SKILL5_WAIT,		//	SKILL5(待ち		:		攻撃終了時）

		RUN_TO_SKILL6=70,	//	SKILL6(駆け寄り	:		食らい判定内）
		SKILL6_START,		//	SKILL6(開始		:		WAITと同時）
		SKILL6_WAIT,		//	SKILL6(待ち		:		攻撃終了時）

		RUN_TO_SKILL7=80,	//	SKILL7(駆け寄り	:		食らい判定内）
		SKILL7_START,		//	SKILL7(開始		:		WAITと同時）
		SKILL7_WAIT,		//	SKILL7(待ち		:		攻撃終了時）

		RUN_TO_SKILL8=90,	//	SKILL8(駆け寄り	:		食らい判定内）
		SKILL8_START,		//	SKILL8(開始		:		WAITと同時）
		SKILL8_WAIT,		//	SKILL8(待ち		:		攻撃終了時）
	}
	
	public enum ENEMY_AI_AREA_CONDITION
	{
		/// <summary>
		/// NON is 0, so a default value means no area condition.
		/// </summary>
		NON = 0,
		IN_AREA_OFFSET,			//	エリア基準位置＋範囲内オフセット位置
		OUT_AREA_OFFSET			//	エリア基準位置＋範囲外オフセット位置
	}
}
