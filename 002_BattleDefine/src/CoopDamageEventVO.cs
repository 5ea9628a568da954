/*
 * Packs one co-op damage event into bytes through Photon's Protocol helpers and reads it back:
 * attacker, root attacker, attack data, skill, target and the damage result. Serialize writes into
 * the shared static buffer and returns a trimmed copy. Deserialize reads the fields in exactly the
 * written order: five shorts, a one-byte buff count, three values per buff, damage as int, element
 * buff hash, then flags.
 */
using ExitGames.Client.Photon;

public class CoopDamageEventVO
{
    // IDは全部 short

    // Attacker
    public short m_AttackerID;
    public short m_RootAttackerID;
    public short m_AttackDataID;

    // Skill
    public short m_SkillID;

    // Target
    public short m_TargetID;

    // Damage or Heal or Buff
    public BattleDamageUtili.DamageResult m_Result;

    /// <summary>
    /// One shared static scratch buffer, 256 bytes to start and grown when a result with many
    /// buffs needs more; calls must not overlap.
    /// </summary>
    static byte[] m_Buffer = new byte[256];

    /// <summary>
    /// Used by Deserialize, which then fills every field from the bytes.
    /// </summary>
    private CoopDamageEventVO() { }

    public CoopDamageEventVO(BattleCharacterBase attacker, BattleAttackData data, int skillId, BattleCharacterBase target, BattleDamageUtili.DamageResult result)
    {
        // Attacker
        m_AttackerID = (short)attacker.UnitId;
        // With a RootParent, the parent's UnitId is sent as root; otherwise root and attacker IDs
        // are equal. Every ID is cast to short, so it must fit in 16 bits.
        m_RootAttackerID = (short)((null != attacker.RootParent) ? attacker.RootParent.UnitId : attacker.UnitId);
        m_AttackDataID = (short)data.UqId;

        // Skill
        m_SkillID = (short)skillId;

        // Target
        m_TargetID = (short)target.UnitId;

        // Result
        m_Result = result;
    }

    // Serialize
    static public byte[] Serialize(object o)
    {
        CoopDamageEventVO ce = (CoopDamageEventVO)o;
        int index = 0;
        // Size estimate of 32 bytes plus 12 per buff, e.g. 3 buffs need 68; the buffer only ever
        // grows.
        int needed = 32 + 12 * ((null != ce.m_Result.m_Buffs) ? ce.m_Result.m_Buffs.Count : 0);
        if (m_Buffer.Length < needed) m_Buffer = new byte[needed];
        Protocol.Serialize(ce.m_AttackerID, m_Buffer, ref index);
        Protocol.Serialize(ce.m_RootAttackerID, m_Buffer, ref index);
        Protocol.Serialize(ce.m_AttackDataID, m_Buffer, ref index);
        Protocol.Serialize(ce.m_SkillID, m_Buffer, ref index);
        Protocol.Serialize(ce.m_TargetID, m_Buffer, ref index);
        SerializeDamageResult(ce.m_Result, m_Buffer, ref index);

        // Copying exactly index bytes gives an array of the written length that the next call
        // cannot overwrite.
        byte[] tmp = new byte[index];
        System.Array.Copy(m_Buffer, tmp, index);

        return tmp;
    }

    static private void SerializeDamageResult(BattleDamageUtili.DamageResult res, byte[] bytes, ref int index)
    {
        // A null buff list is written as count 0, the same as an empty one.
        byte numBuffs = (byte)((null != res.m_Buffs) ? res.m_Buffs.Count : 0);
        bytes[index++] = numBuffs;

        for (int i = 0; i < numBuffs; i++)
        {
            Protocol.Serialize(res.m_Buffs[i].m_BuffIdHash, bytes, ref index);
            Protocol.Serialize(res.m_Buffs[i].m_BuffParam, bytes, ref index);
            Protocol.Serialize(res.m_Buffs[i].m_BuffTime, bytes, ref index);
        }
        // Damage is written as an int and read back as an int.
        Protocol.Serialize((int)res.m_Damage, bytes, ref index);
        Protocol.Serialize(res.m_ElementBuffIdHash, bytes, ref index);

        Protocol.Serialize(res.Flags, bytes, ref index);
    }

    // Deserialize
    static public object Deserialize(byte[] bytes)
    {
        CoopDamageEventVO c = new CoopDamageEventVO();
        c.m_Result = new BattleDamageUtili.DamageResult();

        int index = 0;
        Protocol.Deserialize(out c.m_AttackerID, bytes, ref index);
        Protocol.Deserialize(out c.m_RootAttackerID, bytes, ref index);
        Protocol.Deserialize(out c.m_AttackDataID, bytes, ref index);
        Protocol.Deserialize(out c.m_SkillID, bytes, ref index);
        Protocol.Deserialize(out c.m_TargetID, bytes, ref index);
        // This ref overload reads rather than writes; the ref argument makes overload resolution
        // pick it.
        SerializeDamageResult(ref c.m_Result, bytes, ref index);

        return c;
    }

    static private void SerializeDamageResult(ref BattleDamageUtili.DamageResult res, byte[] bytes, ref int index)
    {
        byte numBuffs = 0;
        numBuffs = bytes[index++];
        // With a count of 0 no list is created, so m_Buffs keeps what the fresh DamageResult
        // holds.
        if (numBuffs > 0)
        {
            res.m_Buffs = new System.Collections.Generic.List<BattleDamageUtili.DamageResult.Buff>();
            for (int i = 0; i < numBuffs; i++)
            {
                BattleDamageUtili.DamageResult.Buff buff = new BattleDamageUtili.DamageResult.Buff();
                Protocol.Deserialize(out buff.m_BuffIdHash, bytes, ref index);
                Protocol.Deserialize(out buff.m_BuffParam, bytes, ref index);
                Protocol.Deserialize(out buff.m_BuffTime, bytes, ref index);
                res.m_Buffs.Add(buff);
            }
        }
        int dmg = 0;
        Protocol.Deserialize(out dmg, bytes, ref index);
        res.m_Damage = dmg;
        Protocol.Deserialize(out res.m_ElementBuffIdHash, bytes, ref index);

        // Flags come last and are read back as a short.
        short f = 0;
        Protocol.Deserialize(out f, bytes, ref index);
        res.Flags = f;
    }
}
