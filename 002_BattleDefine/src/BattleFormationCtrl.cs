/*
 * Moves up to four party members in a circle around a target by giving each one a stick direction
 * every frame instead of setting positions. m_CircleRotRadian is the shared state:
 * UpdateMoveCircle advances it, co-op sync can overwrite it through SetFormationAngleForCoop, and
 * each member's slot is that angle plus 90 degrees per index. Init reserves one gimmick unit id
 * per slot, StartFormation clears members and angle before a quest, SetFormationMember fills slots
 * 0 to 3, and StopMove zeroes all input. The slot angle also sets each member's animation
 * direction offset, which CoFakeCloneControl adds to a mode when it plays that mode member by
 * member.
 */
using BattleDefine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------------------
// BattleFormationCtrl
//-----------------------------------------------------------------------
/// <summary>
/// バトル中のフォーメーション制御
/// フォーメーションの移動を直接行うのではなくメンバーへ入力として与える
/// </summary>
public class BattleFormationCtrl
{
#region 構造体
    /// <summary>フォーメーションID</summary>
    enum FormationId
    {
        /// <summary>円陣</summary>
        CIRCLE,
    }
#endregion
#region 定数
    /// <summary>メンバー数（マスを制御する関係で最大数は定数とした）</summary>
    const int CIRCLE_MEMBER_NUM = 4;

    /// <summary>円陣の回転速度</summary>
    const float CIRCLE_RADIAN_SPEED_PER_SEC = -60 * Mathf.PI / 180;
    /// <summary>円陣の半径（４人分）</summary>
    const float CIRCLE_RADIUS_BASE = 3.5f;
    /// <summary>円陣の半径変化（４人分）</summary>
    const float CIRCLE_RADIUS_RANGE = 0.5f;
#endregion
#region 値

    /// <summary>フォーメーションのメンバー</summary>
    BattleCharacterBase[] m_FormationMember = new BattleCharacterBase[CIRCLE_MEMBER_NUM];

    /// <summary>フォーメーションのギミックユニットID</summary>
    ushort[] m_FormationGimmickID = new ushort[CIRCLE_MEMBER_NUM];

    /// <summary>現在の表示フォーメーション</summary>
    FormationId m_CurrentFormationId;

    /// <summary>円陣のための回転量</summary>
    float m_CircleRotRadian;
#endregion
    /// <summary>デバッグ</summary>
    BaseDebug m_BaseDebug = new BaseDebug(false);


#region Get
    /// <summary>円の回転角度（ラジアン）</summary>
    public float CircleRotRadian { get { return m_CircleRotRadian; } }


    /// <summary>正面ベクトル判定基準値（正面）</summary>
    static readonly float THRESHOLD_DRECTLY_IN_FRONT = Mathf.Cos(Mathf.PI / 180f * 22.5f);
    /// <summary>正面ベクトル判定基準値（前方向）</summary>
    static readonly float THRESHOLD_FRONT = Mathf.Cos(Mathf.PI / 180f * (22.5f + 45f));
    /// <summary>正面ベクトル判定基準値（横方向）</summary>
    static readonly float THRESHOLD_SIDE = Mathf.Cos(Mathf.PI / 180f * (22.5f + 45f + 45f));
    /// <summary>正面ベクトル判定基準値（後方向）</summary>
    static readonly float THRESHOLD_BACK = Mathf.Cos(Mathf.PI / 180f * (22.5f + 45f + 45f + 45f));
#endregion

#region 初期化
    /// <summary>初期化</summary>
    public void Init()
    {
        m_BaseDebug.Log("Init");

        // フォーメーションで使用する配置ギミックを選択枠分確保する
        for (int i = 0; i < m_FormationGimmickID.Length; ++i)
        {
            // Requires SQ_BattleCtrl.Instance.Map to exist. One id is issued per slot, so
            // GetFormationMemberUnitId(i) belongs to slot i.
            m_FormationGimmickID[i] = SQ_BattleCtrl.Instance.Map.IssueGimmickUnitId();
        }
    }

    /// <summary>クエスト開始時の初期化</summary>
    public void StartFormation()
    {
        m_BaseDebug.Log("StartFormation");
        for (int i = 0; i < m_FormationMember.Length; ++i)
        {
            m_FormationMember[i] = null;
        }

        m_CircleRotRadian = 0f;
    }

    /// <summary>フォーメーションメンバーの設定</summary>
    public void SetFormationMember(int memberId, BattleCharacterBase member)
    {
        m_BaseDebug.LogFormat("SetFormationMember {0}-{1}", memberId, member);

        // memberId must be 0 to 3, or the array access throws; passing null empties the slot.
        m_FormationMember[memberId] = member;
    }

    /// <summary>
    /// フォーメーションの角度を通信から取得する用
    /// 一旦円陣のみに適用する
    /// </summary>
    public void SetFormationAngleForCoop(float circleRotRadian)
    {
        m_BaseDebug.Log("SetFormationAngle");
        // Overwrites the local angle, and the next UpdateMoveCircle keeps rotating from this
        // value.
        m_CircleRotRadian = circleRotRadian;
    }
#endregion
#region 更新

    /// <summary>移動制御</summary>
    public void UpdateMove(float deltaTime, BattleCharacterBase target)
    {
        m_BaseDebug.LogFormat("UpdateMove {0}", target);

        switch (m_CurrentFormationId)
        {
            case FormationId.CIRCLE:
                // m_CurrentFormationId keeps its default, CIRCLE, in this class, so the circle is
                // always the formation that runs.
                UpdateMoveCircle(deltaTime, target);
                break;
        }
    }

    /// <summary>移動制御 円陣</summary>
    void UpdateMoveCircle(float deltaTime, BattleCharacterBase target)
    {
        //target中心に円状に展開
        Vector2 targetPos = new Vector2(target.transform.position.x, target.transform.position.z);

        //時間で回転
        m_CircleRotRadian += CIRCLE_RADIAN_SPEED_PER_SEC * deltaTime;
        //piを超えたら2piずらす
        if (m_CircleRotRadian > Mathf.PI)
        {
            // At -60 degrees per second the angle drops about 1.047 radians each second, a full
            // turn every 6 seconds. Wrapping keeps it within -π to π; for example, -3.2 becomes
            // about 3.083. One correction is enough as long as a frame's step stays below 2π.
            m_CircleRotRadian -= (Mathf.PI * 2);
        }
        else if (m_CircleRotRadian < -Mathf.PI)
        {
            m_CircleRotRadian += (Mathf.PI * 2);
        }

        for (int i = 0; i < m_FormationMember.Length; ++i)
        {
            //対象のメンバー
            var chara = m_FormationMember[i];
            if (chara == null)
            {
                continue;
            }

            //待機だと動きが止まってしまうので、そうだったら走る状態にする
            if (chara.Mode.IsWait())
            {
                chara.ModeChange(BattleDefine.CHARA_MODE.RUN2);
            }

            //円状に広がるための角度
            float addRad = m_CircleRotRadian + i * 90f * Mathf.Deg2Rad;

            //円状の動いて欲しい地点
            float radius = CIRCLE_RADIUS_BASE + Mathf.Cos(m_CircleRotRadian) * CIRCLE_RADIUS_RANGE;
            // The radius follows the shared angle: 3.5 + 0.5 × cos(angle), giving 4.0 at angle 0
            // and 3.0 at ±π, the same for all members. Slots sit 90 degrees apart, so member 2
            // stands opposite member 0.
            Vector2 posVec = new Vector2(Mathf.Cos(addRad), Mathf.Sin(addRad));
            Vector2 targetMovePos = targetPos + (posVec * radius);

            //操作キャラとの距離を入力に与える
            Vector2 vec = targetMovePos - new Vector2(chara.transform.position.x, chara.transform.position.z);

            // Dead zone of 0.25 units, compared squared (0.0625) to avoid a square root. Outside
            // it the input is a unit vector, so the stick strength does not depend on distance.
            if (vec.sqrMagnitude < 0.25f * 0.25f)
            {
                //一定以下の距離なら入力をゼロにする
                chara.InputStickByFormation(Vector2.zero);
            }
            else
            {
                //一定以上離れたらスティック入力で近づくように移動
                chara.InputStickByFormation(vec.normalized);
            }


            // Updated every frame to the target's current world position.
            chara.FormationBasePos = target.transform.position;


            // The 2D y axis is world z, so the dot with up equals the sine of the slot angle. The
            // thresholds are cos 22.5°, 67.5°, 112.5° and 157.5°, about 0.92, 0.38, -0.38 and
            // -0.92. A slot at 90 degrees gives 1 (DIRECTLY_IN_FRONT), one at 0 gives 0 (SIDE) and
            // one at -90 gives -1 (TRUE_BACK).
            float dot = Vector2.Dot(Vector2.up, posVec);

            if (dot > THRESHOLD_DRECTLY_IN_FRONT)
            {
                chara.AnimDirModeOffset = BattleDefine.ANIM_DIR_MODE_OFFSET.DIRECTLY_IN_FRONT;  // 前
            }
            else if (dot > THRESHOLD_FRONT)
            {
                chara.AnimDirModeOffset = BattleDefine.ANIM_DIR_MODE_OFFSET.FRONT;  // 鈍角
            }
            else if (dot > THRESHOLD_SIDE)
            {
                chara.AnimDirModeOffset = BattleDefine.ANIM_DIR_MODE_OFFSET.SIDE;   // 横
            }
            else if (dot > THRESHOLD_BACK)
            {
                chara.AnimDirModeOffset = BattleDefine.ANIM_DIR_MODE_OFFSET.BACK;  // 鋭角
            }
            else
            {
                chara.AnimDirModeOffset = BattleDefine.ANIM_DIR_MODE_OFFSET.TRUE_BACK;  // 後
            }
        }
    }

    /// <summary>移動制御 停止</summary>
    public void StopMove()
    {
        m_BaseDebug.LogFormat("StopMove");

        for (int i = 0; i < m_FormationMember.Length; ++i)
        {
            var chara = m_FormationMember[i];
            if (chara == null)
            {
                continue;
            }

            // Only the input is cleared; modes set by UpdateMoveCircle are left as they are.
            chara.InputStickByFormation(Vector2.zero);
        }
    }


    /// <summary>分身のコントロールを行う</summary>
    public IEnumerator CoFakeCloneControl(int mode, float time)
    {
        m_BaseDebug.LogFormat("CoFakeCloneControl mode={0} time={1}", mode, time);
        var waitTime = new WaitForSeconds(time);

        // The slot indices are reordered by Shuffle, and each of the four slots is still used
        // exactly once.
        int[] order = { 0, 1, 2, 3 };
        order.Shuffle();

        BattleCharacterBase member;

        // A member is skipped if its slot is empty or it is dead or in its death motion, and a
        // skipped member adds no wait. The wait follows each acting member except the last: with
        // time 0.5 and all four able, the sequence takes about 1.5 seconds.
        member = GetFormationMember(order[0]);
        if (member != null && !member.IsDead && !member.IsDeadMotion)
        {
            // The mode played is the integer sum of mode and the member's current
            // AnimDirModeOffset, so it depends on where UpdateMoveCircle last placed that member.
            member.ModeChange((BattleDefine.CHARA_MODE)(mode + (int)member.AnimDirModeOffset));
            yield return waitTime;
        }

        member = GetFormationMember(order[1]);
        if (member != null && !member.IsDead && !member.IsDeadMotion)
        {
            member.ModeChange((BattleDefine.CHARA_MODE)(mode + (int)member.AnimDirModeOffset));
            yield return waitTime;
        }

        member = GetFormationMember(order[2]);
        if (member != null && !member.IsDead && !member.IsDeadMotion)
        {
            member.ModeChange((BattleDefine.CHARA_MODE)(mode + (int)member.AnimDirModeOffset));
            yield return waitTime;
        }

        member = GetFormationMember(order[3]);
        if (member != null && !member.IsDead && !member.IsDeadMotion)
        {
            member.ModeChange((BattleDefine.CHARA_MODE)(mode + (int)member.AnimDirModeOffset));
        }
    }

#endregion
#region 取得・検索

    /// <summary>メンバーのギミックユニットID</summary>
    public ushort GetFormationMemberUnitId(int memberId)
    {
        return m_FormationGimmickID[memberId];
    }

    /// <summary>
    /// フォーメーションのメンバーを取得する
    /// 現在いない場合は null
    /// </summary>
    public BattleCharacterBase GetFormationMember(int memberId)
    {
        return m_FormationMember[memberId];
    }

    /// <summary>フォーメーションメンバー</summary>
    public List<BattleCharacterBase> GetFormationMembers()
    {
        // Returns a new list copied from the array, so changing the list does not change the
        // slots. Empty slots appear as null, and the count is always four.
        return new List<BattleCharacterBase>(m_FormationMember);
    }

    /// <summary>
    /// 引数で指定したキャラをのぞくフォーメーションメンバーが『キャラ毎固有モーション』かチェックする
    /// </summary>
    /// <param name="owner">引数で指定したキャラ</param>
    /// <returns>結果</returns>
    public bool IsCommonAllMember(BattleCharacterBase owner = null)
    {
        // Empty slots and owner are skipped, so with no other members the result is true.
        for (int i = 0; i < m_FormationMember.Length; ++i)
        {
            var member = m_FormationMember[i];
            if (member == null) { continue; }
            if (owner == member) { continue; }
            if (!member.IsCommon)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 引数で指定したキャラをのぞくフォーメーションメンバーが一人でもいるか
    /// </summary>
    /// <param name="owner">引数で指定したキャラ</param>
    /// <returns>結果</returns>
    public bool IsAliveAnyMember(BattleCharacterBase owner = null)
    {
        // Returns true at the first filled slot other than owner. Slot occupancy is the only test;
        // IsDead is not read.
        for (int i = 0; i < m_FormationMember.Length; ++i)
        {
            var member = m_FormationMember[i];
            if (member == null) { continue; }
            if (owner == member) { continue; }
            if (member != null)
            {
                return true;
            }
        }

        return false;
    }
#endregion

}
