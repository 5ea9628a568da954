/*
 * Converts one script command, given as a string-to-string dictionary, into battle command data:
 * the actionName entry becomes a ScriptCommandConst.BattleType, the "id" entry an integer and the
 * "mode" entry a BattleDefine.CHARA_MODE looked up in a fixed table of script keywords. Parse
 * fills all three properties in one pass. Until it is called they hold their type defaults,
 * because the constructor sets nothing and the setters are private.
 */
using System.Collections.Generic;

/// <summary>
/// Action: BattleType.
/// </summary>
public class ScriptCommandBattleAction : ScriptCommandAction
{
    /// <summary>
    /// Dictionary key for the integer argument that Parse stores in _iArg_ID.
    /// </summary>
    private const string _STR_ID = "id";

    /// <summary>
    /// Dictionary key for the keyword that mfGetValueToBattleCharMode turns into _eArg_Mode.
    /// </summary>
    private const string _STR_MODE = "mode"; //変更するモード

    /// <summary>
    /// BattleTypeのプロパティリスト.
    /// </summary>
    public ScriptCommandBattleAction () : base ()
    {

    }

    /// <summary>
    /// 命令タイプ.
    /// </summary>
    /// <value>type</value>
    public ScriptCommandConst.BattleType _Type { get; private set; }

    /// <summary>
    /// Integer read from the "id" entry by Parse; it is 0 until Parse assigns it.
    /// </summary>
    public int _iArg_ID { get; private set; }
    /// <summary>
    /// Mode read from the "mode" entry; CHARA_MODE.NONE when the entry is absent or its text is not
    /// a recognised keyword.
    /// </summary>
    public BattleDefine.CHARA_MODE _eArg_Mode { get; private set; }

    /// <summary>
    /// Reads actionName with the dictionary indexer, so a dictionary without that key throws
    /// KeyNotFoundException, while the id and mode entries go through lookup helpers.
    /// </summary>
    public override void Parse (Dictionary<string, string> dictionary)
    {
        // 継承時に設定したアクション名取得し、enumに設定し直す
        SetActionName(dictionary["actionName"]);
        // Enum.Parse matches case-sensitively and throws ArgumentException when _sActionName is
        // not a BattleType member, so script action names must match the enum spelling exactly.
        _Type = (ScriptCommandConst.BattleType)System.Enum.Parse (typeof(ScriptCommandConst.BattleType), _sActionName);

        _iArg_ID = mfGetValueToInt(dictionary, _STR_ID, 0);
        _eArg_Mode = mfGetValueToBattleCharMode(dictionary, _STR_MODE);
    }

    /// <summary>
    /// Maps a script keyword to a CHARA_MODE by exact, case-sensitive string comparison, testing
    /// the branches in order and taking the first match. For example, a mode value of "RUN" yields
    /// CHARA_MODE.RUN, while "run" or a missing key leaves the NONE default. The table is not a
    /// name-for-name copy of the enum: "APPEAR_RUN" yields APPEAR_START, "SWITCH_IN" yields
    /// APPEAR_END, and both "DAMAGE" and "DAMAGE_START" yield DAMAGE_START. A keyword's result must
    /// therefore be checked here rather than inferred from the enum names.
    /// </summary>
    private BattleDefine.CHARA_MODE mfGetValueToBattleCharMode(Dictionary<string, string> dCmdPair, string sKey)
    {
        // Fallback returned for an absent key or for any keyword not listed below.
        BattleDefine.CHARA_MODE eCharMode = BattleDefine.CHARA_MODE.NONE;
        string sValue;

        // TryGetValue avoids the exception the indexer would throw, so a command without a mode
        // entry still parses.
        if(dCmdPair.TryGetValue(sKey, out sValue) == true)
        {
            if(sValue == "WAIT")
            {
                eCharMode = BattleDefine.CHARA_MODE.WAIT;
            }
            else if(sValue == "RUN")
            {
                eCharMode = BattleDefine.CHARA_MODE.RUN;
            }
            else if(sValue == "APPEAR_RUN")
            {
                eCharMode = BattleDefine.CHARA_MODE.APPEAR_START;
            }
            else if(sValue == "APPEAR_RUN_2_1")
            {
                eCharMode = BattleDefine.CHARA_MODE.APPEAR_RUN_2_1;
            }
            else if(sValue == "APPEAR_RUN_3_1")
            {
                eCharMode = BattleDefine.CHARA_MODE.APPEAR_RUN_3_1;
            }
            else if(sValue == "APPEAR_AIR")
            {
                eCharMode = BattleDefine.CHARA_MODE.APPEAR_AIR;
            }
            else if(sValue == "BOSS_APPEAR")
            {
                eCharMode = BattleDefine.CHARA_MODE.BOSS_APPEAR;
            }
            else if(sValue == "BOSS_APPEAR_START")
            {
                eCharMode = BattleDefine.CHARA_MODE.BOSS_APPEAR_START;
            }
            else if(sValue == "BOSS_APPEAR_END")
            {
                eCharMode = BattleDefine.CHARA_MODE.BOSS_APPEAR_END;
            }
            else if(sValue == "BOSS_APPEAR_STOP")
            {
                eCharMode = BattleDefine.CHARA_MODE.BOSS_APPEAR_BACK;
            }
            else if(sValue == "SWITCH_IN")
            {
                eCharMode = BattleDefine.CHARA_MODE.APPEAR_END;
            }
            else if(sValue == "SWITCH_OUT")
            {
                eCharMode = BattleDefine.CHARA_MODE.SWITCH_OUT;
            }
            else if(sValue == "SWITCH_OUT_END")
            {
                eCharMode = BattleDefine.CHARA_MODE.SWITCH_OUT_END;
            }
            else if(sValue == "SWITCH_IN2")
            {
				eCharMode = BattleDefine.CHARA_MODE.SWITCH_IN2;
			}
			else if(sValue == "START")
            {
                eCharMode = BattleDefine.CHARA_MODE.START;
            }
            else if(sValue == "START_WAVE_IN")
            {
                eCharMode = BattleDefine.CHARA_MODE.START_WAVE_IN;
            }
            else if(sValue == "START_CALL")
            {
                eCharMode = BattleDefine.CHARA_MODE.START_CALL;
            }
            else if(sValue == "WAVE_OUT")
            {
                eCharMode = BattleDefine.CHARA_MODE.WAVE_OUT;
            }
            else if(sValue == "CLEAR")
            {
                eCharMode = BattleDefine.CHARA_MODE.CLEAR;
            }
            else if(sValue == "DAMAGE_START")
            {
                eCharMode = BattleDefine.CHARA_MODE.DAMAGE_START;
            }
            else if(sValue == "DAMAGE")
            {
                eCharMode = BattleDefine.CHARA_MODE.DAMAGE_START;
            }
            else if(sValue == "APPER_DAMAGE")
            {
                eCharMode = BattleDefine.CHARA_MODE.SIDE_BLOW_END;
            }
            else if(sValue == "AIR_DAMAGE")
            {
                eCharMode = BattleDefine.CHARA_MODE.AIR_DAMAGE;
            }
            else if(sValue == "SIDE_BLOW")
            {
                eCharMode = BattleDefine.CHARA_MODE.SIDE_BLOW;
            }
            else if(sValue == "DOWN_DAMAGE")
            {
                eCharMode = BattleDefine.CHARA_MODE.DOWN_DAMAGE;
            }
            else if(sValue == "DEAD_FLY")
            {
                eCharMode = BattleDefine.CHARA_MODE.DEAD_FLY;
            }
            else if(sValue == "DEAD_BOUND")
            {
                eCharMode = BattleDefine.CHARA_MODE.DEAD_BOUND;
            }
            else if(sValue == "DEAD_END")
            {
                eCharMode = BattleDefine.CHARA_MODE.DEAD_END;
            }
            else if(sValue == "BREAK_FLY")
            {
                eCharMode = BattleDefine.CHARA_MODE.BREAK_FLY;
            }
            else if(sValue == "DAMAGE_END")
            {
                eCharMode = BattleDefine.CHARA_MODE.DAMAGE_END;
            }
            else if(sValue == "ATTACK1")
            {
                eCharMode = BattleDefine.CHARA_MODE.ATTACK1;
            }
            else if(sValue == "ATTACK1_CHARGE")
            {
				eCharMode = BattleDefine.CHARA_MODE.ATTACK1_CHARGE;
			}
			else if(sValue == "ATTACK1_CHARGE_LOOP")
			{
				eCharMode = BattleDefine.CHARA_MODE.ATTACK1_CHARGE_LOOP;
			}
			else if(sValue == "ATTACK2")
            {
                eCharMode = BattleDefine.CHARA_MODE.ATTACK2;
            }
            else if(sValue == "ATTACK3")
            {
                eCharMode = BattleDefine.CHARA_MODE.ATTACK3;
            }
            else if (sValue == "ATTACK4")
            {
                eCharMode = BattleDefine.CHARA_MODE.ATTACK4;
            }
			else if (sValue == "ATTACK5")
			{
				eCharMode = BattleDefine.CHARA_MODE.ATTACK5;
			}
			else if(sValue == "SKILL")
            {
                // The SKILL keyword selects COMMON_ATTACK_END, and the SUPER_KILL keywords below
                // select the SUPER_SKILL modes.
                eCharMode = BattleDefine.CHARA_MODE.COMMON_ATTACK_END;
            }
            else if(sValue == "SUPER_KILL")
            {
                eCharMode = BattleDefine.CHARA_MODE.SUPER_SKILL;
            }
            else if(sValue == "SUPER_KILL_END")
            {
                eCharMode = BattleDefine.CHARA_MODE.SUPER_SKILL_END;
            }
            else if(sValue == "FINISH")
            {
                eCharMode = BattleDefine.CHARA_MODE.FINISH;
            }
        }

        return eCharMode;
    }
}
