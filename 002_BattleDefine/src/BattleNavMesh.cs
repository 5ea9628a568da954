/*
 * Uses a NavMeshAgent on a battle character only to compute a steering direction; the agent never
 * moves the transform or rotation. Destination refreshes are throttled, with a 0.5 s wait that
 * Update counts down, and Warp or SetNextPos keep the agent in step with the character. When no
 * agent is on the navmesh, the direction is a straight line to the target.
 */
using UnityEngine;
using UnityEngine.AI;

public class BattleNavMesh
{
    private BattleCharacterBase m_Parent;

    private NavMeshAgent m_NavMeshAgent;

    private float m_UpdateGoalWaitTime;

    private const float NEXT_UPDATE_GOAL_TIME = 0.5f;

    public Vector3 NextPosition
    {
        get { return m_NavMeshAgent.nextPosition; }
    }

	//NavMesh有効化
	public void InitNavMeshAgent(BattleCharacterBase parent)
    {
        // The position is saved here and written back at the end, so agent setup leaves the
        // character where it was.
        Vector3 originalPos = parent.transform.position;
        m_Parent = parent;

        if (m_NavMeshAgent == null)
        {
            m_NavMeshAgent = m_Parent.gameObject.AddComponent<NavMeshAgent>();
            if (parent.BodyCollider != null)
            {
                m_NavMeshAgent.radius = parent.BodyCollider.BodySize;
                m_NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            }
            m_NavMeshAgent.updatePosition = false;
            m_NavMeshAgent.updateRotation = false;

            if (m_NavMeshAgent.isOnNavMesh)
            {
                m_NavMeshAgent.SetDestination(originalPos);
            }
        }

        if (m_NavMeshAgent != null && m_NavMeshAgent.isOnNavMesh)
        {
            // Flying characters may path through the GroundGimmick area, while grounded ones have
            // it removed from their area mask.
            int walkableMask = 1 << NavMesh.GetAreaFromName("GroundGimmick");
            if (m_Parent.IsFlying)
            {
                m_NavMeshAgent.areaMask |= walkableMask;
            }
            else
            {
                m_NavMeshAgent.areaMask &= ~walkableMask;
            }
        }

        parent.transform.position = originalPos;
    }

	//更新
	public void Update(float deltaTime)
	{
        if (m_UpdateGoalWaitTime > 0.0f)
        {
            // The countdown uses the battle controller's game delta time.
            m_UpdateGoalWaitTime -= SQ_BattleCtrl.Instance.GameDeltTime;
        }
    }

	public Vector2 UpdateAndGetAngle(Vector3 targetPos)
    {
        Vector2 angle;

        if (m_NavMeshAgent != null && m_NavMeshAgent.isOnNavMesh)
        {
            // For example, Spd 100 gives an agent speed of 4.
            m_NavMeshAgent.speed = m_Parent.Spd * 0.04f;
            if (m_UpdateGoalWaitTime <= 0.0f)
            {
                ResetDestination(targetPos);
            }
            // The direction points from the character to the agent's next step, flattened to XZ
            // and normalized. If both points coincide, the result is (0, 0).
            Vector3 nextPos = m_NavMeshAgent.nextPosition;
            nextPos.y = 0.0f;
            Vector3 dir = nextPos - m_Parent.transform.position;
            dir.y = 0.0f;
            dir = dir.normalized;
            angle = new Vector2(dir.x, dir.z);
        }
        else
        {
            Vector3 dir = targetPos - m_Parent.transform.position;
            dir.y = 0.0f;
            dir = dir.normalized;
            angle = new Vector2(dir.x, dir.z);
        }

        return angle;
    }

	public void Warp(Vector3 pos,bool targetReset = false)
    {
        if (m_NavMeshAgent != null && m_NavMeshAgent.isOnNavMesh)
        {
            m_NavMeshAgent.Warp(pos);
            if (targetReset)
            {
                // Clearing the wait makes the next UpdateAndGetAngle call set a new destination
                // right away.
                m_UpdateGoalWaitTime = 0.0f;
            }
        }
    }

    public void SetNextPos(Vector3 pos)
    {
        if (m_NavMeshAgent != null && m_NavMeshAgent.isOnNavMesh)
        {
            // Because updatePosition is off, the caller must push the character's position into
            // the agent here.
            m_NavMeshAgent.nextPosition = pos;
        }
    }

	public void ResetDestination(Vector3 targetPos)
    {
        if (m_NavMeshAgent != null && m_NavMeshAgent.isOnNavMesh)
        {
            m_NavMeshAgent.SetDestination(targetPos);
            // Every destination set here restarts the 0.5 s wait.
            m_UpdateGoalWaitTime = BattleNavMesh.NEXT_UPDATE_GOAL_TIME;
        }
    }
}
