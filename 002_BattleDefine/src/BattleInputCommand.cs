/*
 * Records stick direction as a 16-slot ring of runs, where each run is one unchanged key state
 * with its frame count and time. CheckCommand walks these runs from newest to oldest, matching
 * each pattern in COMMAND_LIST backwards within a frame budget. Init must run before Update;
 * InitParamsFromGameConstMast sets the budget for the rotation commands; ResetInputMax shrinks the
 * look-back window to zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class BattleInputCommand
{
	//上下左右の入力判定を行う閾値
	private const float THRESHOLD = 0.382683432f;//cos(67.5)


	[Flags]
	private enum KEY_FLAG
	{
		NON = 0,
		UP = 1,
		DOWN = 1 << 1,
		LEFT = 1 << 2,
		RIGHT = 1 << 3,
	}
	/// <summary>
	/// CheckCommand casts list indices to these values and builds results as COMMAND_77 + index, so
	/// the order here must match COMMAND_LIST: COMMAND_77 is index 0 and COMMAND_6248 is index 15.
	/// </summary>
	public enum COMMAND_ID
	{
		NON = -1,

		//特殊パッド(6キー)が中立の場合
		COMMAND_77,            //↗に弾いてすぐに↖
		COMMAND_99,            //↖に弾いてすぐに↗
		COMMAND_11,            //↘に弾いてすぐに↙
		COMMAND_33,            //↙に弾いてすぐに↘
		COMMAND_88,            //↑に弾いてすぐに↓
		COMMAND_22,            //↓に弾いてすぐに↑
		COMMAND_44,            //←に弾いてすぐに→
		COMMAND_66,            //→に弾いてすぐに←

		//特殊パッド(6キー)では使わない
		COMMAND_2684,
		COMMAND_2486,
		COMMAND_8624,
		COMMAND_8426,
		COMMAND_4862,
		COMMAND_4268,
		COMMAND_6842,
		COMMAND_6248,
	}
	
	/// <summary>
	/// One run of identical input: m_Frame counts Update calls and m_Time sums their delta times.
	/// </summary>
	private class InputLog
	{
		public KEY_FLAG m_Key;
		public float m_Time;
		public int m_Frame;
	}

	/// <summary>
	/// m_ListIndex always points at the newest run; older runs sit at lower indices, wrapping
	/// around the end of the list.
	/// </summary>
	private List<InputLog> m_List;
	private int m_ListIndex;
	
	/// <summary>
	/// Each pattern is read from its last element back to its first, against runs taken newest
	/// first. Flick patterns alternate neutral and one direction; the rotation patterns list four
	/// cardinal directions.
	/// </summary>
	private static readonly List<KEY_FLAG[]> COMMAND_LIST = new List<KEY_FLAG[]>()
	{
		//以下の名前は左右プレイヤー視点

		//特殊パッド(6キー)が中立の場合
		//COMMAND.COMMAND_77
		new KEY_FLAG[] {
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.UP | KEY_FLAG.LEFT,            //7
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.UP | KEY_FLAG.LEFT,            //7
		},
		//COMMAND.COMMAND_99
		new KEY_FLAG[] {
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.UP | KEY_FLAG.RIGHT,           //9
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.UP | KEY_FLAG.RIGHT,           //9
		},
		//COMMAND.COMMAND_11
		new KEY_FLAG[] {
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.DOWN | KEY_FLAG.LEFT,          //1
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.DOWN | KEY_FLAG.LEFT,          //1
		},
		//COMMAND.COMMAND_33
		new KEY_FLAG[] {
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.DOWN | KEY_FLAG.RIGHT,         //3
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.DOWN | KEY_FLAG.RIGHT,         //3
		},
		//COMMAND.COMMAND_88
		new KEY_FLAG[] {
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.UP,                            //8
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.UP,							//8
		},
		//COMMAND.COMMAND_22
		new KEY_FLAG[] {
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.DOWN,                          //2
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.DOWN,                          //2
		},
		//COMMAND.COMMAND_44
		new KEY_FLAG[] {
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.LEFT,                          //4
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.LEFT,                          //4
		},
		//COMMAND.COMMAND_66
		new KEY_FLAG[] {
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.RIGHT,                         //6
			KEY_FLAG.NON,                           //中立
			KEY_FLAG.RIGHT,                         //6
		},
		
		//特殊パッド(6キー)では使わない
		//COMMAND.COMMAND_2684
		new KEY_FLAG[] {
			KEY_FLAG.DOWN,                          //2
			KEY_FLAG.RIGHT,                         //6
			KEY_FLAG.UP,                            //8
			KEY_FLAG.LEFT,                          //4
		},
		//COMMAND.COMMAND_2486
		new KEY_FLAG[] {
			KEY_FLAG.DOWN,                          //2
			KEY_FLAG.LEFT,                          //4
			KEY_FLAG.UP,                            //8
			KEY_FLAG.RIGHT,                         //6
		},
		//COMMAND.COMMAND_8624
		new KEY_FLAG[] {
			KEY_FLAG.UP,                            //8
			KEY_FLAG.RIGHT,                         //6
			KEY_FLAG.DOWN,                          //2
			KEY_FLAG.LEFT,                          //4
		},
		//COMMAND.COMMAND_8426
		new KEY_FLAG[] {
			KEY_FLAG.UP,                            //8
			KEY_FLAG.LEFT,                          //4
			KEY_FLAG.DOWN,                          //2
			KEY_FLAG.RIGHT,                         //6
		},
		//COMMAND.COMMAND_4862
		new KEY_FLAG[] {
			KEY_FLAG.LEFT,                          //4
			KEY_FLAG.UP,                            //8
			KEY_FLAG.RIGHT,                         //6
			KEY_FLAG.DOWN,                          //2
		},
		//COMMAND.COMMAND_4268
		new KEY_FLAG[] {
			KEY_FLAG.LEFT,                          //4
			KEY_FLAG.DOWN,                          //2
			KEY_FLAG.RIGHT,                         //6
			KEY_FLAG.UP,                            //8
		},
		//COMMAND.COMMAND_6842
		new KEY_FLAG[] {
			KEY_FLAG.RIGHT,                         //6
			KEY_FLAG.UP,                            //8
			KEY_FLAG.LEFT,                          //4
			KEY_FLAG.DOWN,                          //2
		},
		//COMMAND.COMMAND_6248
		new KEY_FLAG[] {
			KEY_FLAG.RIGHT,                         //6
			KEY_FLAG.DOWN,                          //2
			KEY_FLAG.LEFT,                          //4
			KEY_FLAG.UP,                            //8
		},
	};

	/// <summary>
	/// This holds one cursor per command, pointing into that command's pattern; it is reset on
	/// every CheckCommand call.
	/// </summary>
	private int[] m_CheckCommandTmpIndex;


	/// <summary>
	/// Counts Update calls since the last ResetInputMax and caps how many frames CheckCommand looks
	/// back.
	/// </summary>
	private int m_InputMax;

	private int m_LeverRoundInputLimit;


	/// <summary>
	/// Every slot starts as NON with zero frames, so a first neutral input extends slot 0 and does
	/// not open a new run.
	/// </summary>
	public void Init()
	{
		m_List = new List<InputLog>(new InputLog[16]);
		for(int index = 0; index < m_List.Count; ++index)
		{
			m_List[index] = new InputLog();
		}

		m_CheckCommandTmpIndex = new int[COMMAND_LIST.Count];

		m_ListIndex = 0;
	}


	//ゲームのDefault文字にレバーを弾いてから、ブレイクブルになるまでの入力履歴を見る時間＜各ゲームのDefault数値＞
	//BATTLE_LEVER_ROUND_INPUT_FRAMEデフォルト45
	public void	InitParamsFromGameConstMast()
	{
		// Values of zero or less fall back to 45 frames.
		m_LeverRoundInputLimit = game_const_mast_Proxy.Get_int("BATTLE_LEVER_ROUND_INPUT_FRAME");
		if(m_LeverRoundInputLimit <= 0 )
		{
			m_LeverRoundInputLimit = 45;
		}
	}


	//投げ技解除操作に使用
	public void Update(Vector2 angle, float deltTime)
	{
		// An axis bit is set when that component is at least the threshold. A stick at (0.7, 0.7)
		// sets RIGHT|UP, while (0.9, 0.2) sets only RIGHT.
		KEY_FLAG key = KEY_FLAG.NON;
		key |= (angle.x >= THRESHOLD ? KEY_FLAG.RIGHT : KEY_FLAG.NON);
		key |= (angle.x <= -THRESHOLD ? KEY_FLAG.LEFT : KEY_FLAG.NON);
		key |= (angle.y >= THRESHOLD ? KEY_FLAG.UP : KEY_FLAG.NON);
		key |= (angle.y <= -THRESHOLD ? KEY_FLAG.DOWN : KEY_FLAG.NON);

		// A repeated key state extends the newest run. A change opens a new run in the next slot,
		// so after 16 changes the oldest run is overwritten.
		if(m_List[m_ListIndex].m_Key == key)
		{
			//直近と同じ入力の場合
			m_List[m_ListIndex].m_Time += deltTime;
			m_List[m_ListIndex].m_Frame += 1;
		}
		else
		{
			//違う場合

			//新しく書き込む位置にindexを進める
			m_ListIndex += 1;
			if(m_ListIndex >= m_List.Count)
			{
				m_ListIndex = 0;
			}

			//入力履歴に保存
			m_List[m_ListIndex].m_Key = key;
			m_List[m_ListIndex].m_Time = deltTime;
			m_List[m_ListIndex].m_Frame = 1;
		}

		// This counts every call, whether or not the key changed.
		m_InputMax += 1;
	}


	//投げ技解除操作に使用
	public BattleInputCommand.COMMAND_ID CheckCommand()
	{
		// Returns NON when called before Init.
		if(m_List == null)
		{
			return BattleInputCommand.COMMAND_ID.NON;
		}

		BattleInputCommand.COMMAND_ID ret = BattleInputCommand.COMMAND_ID.NON;

		// Each cursor starts at the last element of its pattern, because matching runs backwards
		// in time.
		for(int cmdIndex = 0; cmdIndex < m_CheckCommandTmpIndex.Length; ++cmdIndex)
		{
			//ワークエリアに各技最後の入力の添字を設定
			m_CheckCommandTmpIndex[cmdIndex] = COMMAND_LIST[cmdIndex].Length - 1;
		}

		//指定のフレーム数に換算した数値を作成
		int numberOfInput   = Mathf.Min(m_InputMax, 10);
		// The flick commands may look back at most 10 frames and the rotation commands at most the
		// configured limit; both windows are capped by m_InputMax.
		int numberOfLeverRound = Mathf.Min(m_InputMax, m_LeverRoundInputLimit); //弾いてからのInputをチェック

		//古い入力の方に向けて走査する
		for(int index = 0; index < m_List.Count; ++index)
		{
			// The scan steps back from the newest slot and wraps below 0 to the end of the ring.
			int checkIndex = m_ListIndex - index;
			{
				if(checkIndex < 0)
				{
					checkIndex += m_List.Count;
				}
			}

			//各技のチェック
			for(int cmdIndex = 0; cmdIndex < m_CheckCommandTmpIndex.Length; ++cmdIndex)
			{
				// This is true for indices 8 to 15. Those rotation commands use subset matching,
				// so a diagonal run such as DOWN|RIGHT satisfies a DOWN step. The flick commands
				// need an exact match, so their neutral steps must be exactly NON.
				bool isFlagCheck = ((BattleInputCommand.COMMAND_ID.COMMAND_2684 <= (COMMAND_ID)cmdIndex) && ((COMMAND_ID)cmdIndex <= BattleInputCommand.COMMAND_ID.COMMAND_6248));
				
				// The window is tested before its frames are subtracted, so a run that starts
				// inside the window is still checked even if it reaches past the limit.
				if(m_CheckCommandTmpIndex[cmdIndex] < 0 ||
					(isFlagCheck ? numberOfLeverRound < 0
								 : numberOfInput < 0))
				{
					//チェック完了してたり範囲を外れている場合はチェックしない
					continue;
				}

				//参照するKey
				KEY_FLAG target = COMMAND_LIST[cmdIndex][m_CheckCommandTmpIndex[cmdIndex]];

				//入力と照らし合わせる
				if(isFlagCheck ? (m_List[checkIndex].m_Key & target) == target 
				               : m_List[checkIndex].m_Key == target)
				{
					//コマンドの添字を進める
					m_CheckCommandTmpIndex[cmdIndex] -= 1;

					// Example for COMMAND_88, with runs newest first UP(2), NON(3), UP(2), NON:
					// the 10-frame budget drops to 8, 5 and 3, and the fourth run is still
					// checked, which completes the command. A later completion overwrites ret, so
					// the last match found wins. One run advances each cursor at most one step.
					if(m_CheckCommandTmpIndex[cmdIndex] < 0)
					{
						//チェック完了
						ret = BattleInputCommand.COMMAND_ID.COMMAND_77 + cmdIndex;
					}
				}
			}

			//カウンターの減らす幅を決める
			numberOfLeverRound -= m_List[checkIndex].m_Frame;

			numberOfInput -= m_List[checkIndex].m_Frame;

			// The scan ends only when both budgets are below zero. After ResetInputMax both
			// budgets start at 0, so only the newest run is examined.
			if(numberOfInput < 0 && numberOfLeverRound < 0)
			{
				//指定のフレーム数が終了したら終了
				break;
			}
		}

		return ret;
	}

	public void ResetInputMax()
	{
		m_InputMax = 0;
	}
}
