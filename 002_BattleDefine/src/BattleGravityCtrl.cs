/*
 * Keeps a list of gravity effects and runs each one once per Update call. An effect is dropped as
 * soon as it reports that it is done. Each effect pulls the targets inside its shape around its
 * attacker by a fixed velocity scaled by frame time. This continues until its time runs out or the
 * attacker takes damage.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleGravityCtrl {
    public enum GRAVITY_TYPE
    {
        NON = 0,
        VEC,
        POINT,
    }
    private List<GravityData> m_GravityDatas = new List<GravityData>();

    public void Init()
    {
    }

    public void Update()
    {
        // The index advances only when nothing is removed, so the entry that moves into the
        // removed slot is not skipped.
        for( int i = 0; i < m_GravityDatas.Count; )
        {
            bool live = m_GravityDatas[ i ].Update();
            if( live == false )
            {
                m_GravityDatas.RemoveAt( i );
            }
            else
            {
                i++;
            }
        }
    }

    public void Entry( GravityData data )
    {
        m_GravityDatas.Add( data );
    }

    public class GravityData
    {
        BattleCharacterBase Attacker;
        GRAVITY_TYPE GravityType;
        BattleDefine.REGION Target;
        BattleShape Shape;
        Vector3 Vec;
        float TimeCount;

        public GravityData( BattleCharacterBase Attacker, GRAVITY_TYPE GravityType, BattleDefine.REGION Target, BattleShape Shape, Vector3 Vec, float TimeCount )
        {
            this.Attacker = Attacker;
            this.GravityType = GravityType;
            this.Target = Target;
            this.Shape = Shape;
            this.Vec = Vec;
            this.TimeCount = TimeCount;
        }

        public bool Update()
        {
            // A damaged attacker ends the effect at once, without moving anyone.
            if( Attacker.IsDamage )
            {
                return false;
            }

            var results = BattleCollisionUtil.FindTargets(
                Attacker,
                BattleDefine.SHAPE_TARGET.SELF,
                Shape,
                Target,
                delegate ( BattleCharacterBase target )
                {
                    // Players using a skill and characters flagged IsGravityThrough are not
                    // pulled.
                    if( target is BattlePlayer && target.IsSkill )
                    {
                        return false;
                    }
                    if( target.IsGravityThrough )
                    {
                        return false;
                    }
                    return true;
                } );

            for( int i = 0; i < results.Count; ++i )
            {
                BattleCharacterBase target = results[ i ].Target;

                Vector3 vec = Vec;
                // 飛行時は倍速
                if( target.IsFlying )
                {
                    vec *= 2.0f;
                }

                // The x component is multiplied by the attacker's MoveSign, so its sign follows
                // that value.
                vec.x *= Attacker.MoveSign;

                target.SetPos( target.transform.position + vec * Attacker.GameDeltaTime, vec * Attacker.GameDeltaTime );
            }

            // The last partial step snaps to exactly zero so the check below can end the effect.
            // Example: 0.05 with a delta of 0.016 goes to 0.034, then 0.018, then 0.002, then 0. A
            // TimeCount that starts at zero or below only decreases, so that effect lasts until
            // the attacker is damaged.
            if( TimeCount > 0.0f && TimeCount < Attacker.GameDeltaTime )
            {
                TimeCount = 0.0f;
            }
            else
            {
                TimeCount -= Attacker.GameDeltaTime;
            }

            return ( TimeCount != 0.0f );
        }
    }
}
