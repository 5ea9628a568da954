/*
 * Turns one enemy_ai_VO row into an AI entry: the ai id, move and input types, timing, a detection
 * shape, four target conditions and four weighted transitions to a next AI. The constructor splits
 * several packed integer columns into digit groups. GetRandomAi draws among transitions whose
 * condition is in a given list. Alternatively, ClearTempWeight followed by SetTempWeight writes
 * cumulative bounds into TempRandWeight, and the running total passed by reference can span
 * several entries.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BattleEnemyAiData
{
	/// <summary>
	/// One of four fixed transition slots, pairing a condition and an area condition with a
	/// candidate next Ai and its relative Weight.
	/// </summary>
	public struct ConditionAi
	{
		public BattleDefine.ENEMY_AI_CONDITION Conditiion;
		public BattleDefine.ENEMY_AI_AREA_CONDITION AreaConditiion;
		public BattleDefine.ENEMY_AI Ai;
		public int Weight;

        /// <summary>
        /// Cumulative upper bound written by SetTempWeight; it stays 0 for slots that did not
        /// match.
        /// </summary>
        public int TempRandWeight;
    }

    public struct ConditionTarget
	{
        public BattleDefine.ENEMY_AI_TARGET_CONDITION TargetCond;
        public BattleDefine.ENEMY_AI_TARGET TargetSelectType;
		public BattleDefine.REGION  Region;
	}


	public BattleDefine.ENEMY_AI			Ai;
	public BattleDefine.SHAPE_TARGET		ShapeTarget;
	public BattleDefine.SHAPE_TARGET_TO_TARGET ShapeCheckTarget;
	public BattleDefine.SHAPE_SIGN			ShapeSign;
	public bool								IsWallReverse;
	public BattleShape						Shape;
	public BattleDefine.ENEMY_MOVE			MoveType;
	public BattleDefine.ENEMY_MOVE			InputType;
	public float							MoveEndTime;
	public float 							CoolTime;
	public bool								TurnFlag;
	public BattleDefine.COND_CHECK_TYPE		CondCheckType;

	public ConditionTarget[]				ConditiionTargets;
	public ConditionAi[]					ConditiionAis;

	public BattleEnemyAiData( enemy_ai_VO vo )
	{
		Ai				= (BattleDefine.ENEMY_AI)vo.ai;
		// move packs two values: the last two digits give MoveType and the rest, kept at its place
		// value, gives InputType, so 205 yields MoveType 5 and InputType 200.
		MoveType		= (BattleDefine.ENEMY_MOVE)(vo.move % 100);
		InputType		= (BattleDefine.ENEMY_MOVE)(vo.move - (vo.move % 100));
		MoveEndTime		= vo.end_time;
		CoolTime		= vo.cooltime;
		TurnFlag		= vo.turn != 0;

		ConditiionTargets = new ConditionTarget[4] ;
		ConditiionTargets[0].TargetCond = (BattleDefine.ENEMY_AI_TARGET_CONDITION) vo.target_cond1;
		ConditiionTargets[1].TargetCond = (BattleDefine.ENEMY_AI_TARGET_CONDITION) vo.target_cond2;
		ConditiionTargets[2].TargetCond = (BattleDefine.ENEMY_AI_TARGET_CONDITION) vo.target_cond3;
		ConditiionTargets[3].TargetCond = (BattleDefine.ENEMY_AI_TARGET_CONDITION) vo.target_cond4;


		ConditiionTargets[0].TargetSelectType = (BattleDefine.ENEMY_AI_TARGET) vo.target1;
		ConditiionTargets[1].TargetSelectType = (BattleDefine.ENEMY_AI_TARGET) vo.target2;
		ConditiionTargets[2].TargetSelectType = (BattleDefine.ENEMY_AI_TARGET) vo.target3;
		ConditiionTargets[3].TargetSelectType = (BattleDefine.ENEMY_AI_TARGET) vo.target4;

		ConditiionTargets[0].Region = (BattleDefine.REGION) vo.target_region1;
		ConditiionTargets[1].Region = (BattleDefine.REGION) vo.target_region2;
		ConditiionTargets[2].Region = (BattleDefine.REGION) vo.target_region3;
		ConditiionTargets[3].Region = (BattleDefine.REGION) vo.target_region4;


		// shape_center is read by digits: 12305 gives ShapeTarget 5, ShapeCheckTarget 3 and
		// ShapeSign 2, and since 12305 / 10000 is 1, IsWallReverse is false.
		ShapeTarget			= (BattleDefine.SHAPE_TARGET)(vo.shape_center % 100);
		ShapeCheckTarget	= (BattleDefine.SHAPE_TARGET_TO_TARGET)((vo.shape_center / 100) % 10);
		ShapeSign 			= (BattleDefine.SHAPE_SIGN)((vo.shape_center / 1000) % 10);
		IsWallReverse		= (vo.shape_center / 10000) == 0;
		Shape				= new BattleShape( (BattleDefine.ATTACK_SHAPE)vo.shape_type, vo.range, vo.size1, vo.size2 );

		CondCheckType = (BattleDefine.COND_CHECK_TYPE) vo.cond_check_type;

		ConditiionAis = new ConditionAi[4];

		// Each cond column packs two values: the part below 10000 is the condition and the part
		// above is the area condition, so 20003 gives Conditiion 3 and AreaConditiion 2.
		ConditiionAis[0].Conditiion = (BattleDefine.ENEMY_AI_CONDITION)(vo.cond_1 % 10000);
		ConditiionAis[1].Conditiion  = (BattleDefine.ENEMY_AI_CONDITION)(vo.cond_2 % 10000);
		ConditiionAis[2].Conditiion  = (BattleDefine.ENEMY_AI_CONDITION)(vo.cond_3 % 10000);
		ConditiionAis[3].Conditiion  = (BattleDefine.ENEMY_AI_CONDITION)(vo.cond_4 % 10000);

		ConditiionAis[0].AreaConditiion = (BattleDefine.ENEMY_AI_AREA_CONDITION)(vo.cond_1 / 10000);
		ConditiionAis[1].AreaConditiion  = (BattleDefine.ENEMY_AI_AREA_CONDITION)(vo.cond_2 / 10000);
		ConditiionAis[2].AreaConditiion  = (BattleDefine.ENEMY_AI_AREA_CONDITION)(vo.cond_3 / 10000);
		ConditiionAis[3].AreaConditiion  = (BattleDefine.ENEMY_AI_AREA_CONDITION)(vo.cond_4 / 10000);


		ConditiionAis[0].Ai = (BattleDefine.ENEMY_AI)vo.next_ai_1;
		ConditiionAis[1].Ai = (BattleDefine.ENEMY_AI)vo.next_ai_2;
		ConditiionAis[2].Ai = (BattleDefine.ENEMY_AI)vo.next_ai_3;
		ConditiionAis[3].Ai = (BattleDefine.ENEMY_AI)vo.next_ai_4;

		ConditiionAis[0].Weight = vo.weight_1;
		ConditiionAis[1].Weight = vo.weight_2;
		ConditiionAis[2].Weight = vo.weight_3;
		ConditiionAis[3].Weight = vo.weight_4;
	}

    public void ClearTempWeight()
    {

		for(int i = 0 ; i < ConditiionAis.Length ; ++i)
		{
			ConditiionAis[i].TempRandWeight = 0;
		}
    }

    /// <summary>
    /// Adds the Weight of each slot whose condition and area condition equal cond's to sumWeight
    /// and stores the running total in that slot. From 0 with matching weights 30 and 20, the slots
    /// get 30 and 50 and sumWeight ends at 50.
    /// </summary>
    public void SetTempWeight(ConditionAi cond, ref int sumWeight)
    {

		for(int i = 0 ; i < ConditiionAis.Length ; ++i)
		{
			if(ConditiionAis[i].Conditiion == cond.Conditiion && ConditiionAis[i].AreaConditiion == cond.AreaConditiion)
            {
				sumWeight += ConditiionAis[i].Weight;
                ConditiionAis[i].TempRandWeight = sumWeight;
            }

		}
    }


	/// <summary>
	/// Weighted draw among slots whose Conditiion is in conds, with area conditions ignored. With
	/// matching weights 30 and 70, a rand below 30 picks the first slot and 30 to 99 picks the
	/// second.
	/// </summary>
	public BattleDefine.ENEMY_AI GetRandomAi(List<BattleDefine.ENEMY_AI_CONDITION> conds)
	{
		int weight = 0;
		for(int i = 0 ; i < ConditiionAis.Length ; ++i)
		{
			var cond = ConditiionAis[i];
			if(conds.Contains(cond.Conditiion))
			{
				weight += cond.Weight;
			}
		}

		int rand = UnityEngine.Random.Range(0, weight);
		for(int i = 0 ; i < ConditiionAis.Length ; ++i)
		{
			var cond = ConditiionAis[i];
			if(conds.Contains(cond.Conditiion))
			{
				rand -= cond.Weight;
				if(rand < 0)
				{
					return cond.Ai;
				}
			}
		}

		// Reached when nothing matches or the matching weights sum to zero, because Range(0, 0)
		// gives 0 and subtracting zero weights never takes it below zero.
		return	BattleDefine.ENEMY_AI.NON;//失敗
	}
}
