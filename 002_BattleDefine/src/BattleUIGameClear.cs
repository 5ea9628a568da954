/*
 * Shows the game-clear banner and starts the closing wipe, either when the next button is tapped
 * or after two seconds once the animator rests in its OpenLoop state. Open fires the animator
 * trigger, IsOpen polls the state, and IsFinish reports when BattleUI's wipe has ended.
 */
using UnityEngine;

public class BattleUIGameClear : MonoBehaviour
{
    private const float AUTO_NEXT_TIME_SEC = 2f;

    [SerializeField]
    private ButtonCtrl m_NextButton;

    private Animator m_Animator;

    private bool m_IsTaped;

    private float m_ElapsedTime;

    private void Awake()
    {
        m_Animator = this.gameObject.GetComponent<Animator>();
        m_NextButton.SetOnPointerClickCallback( OnTapCallcack );
        m_ElapsedTime = 0f;
    }

    private void Update()
    {
        if( IsOpen() == false ) return;
        if( IsTap() ) return;
        // Unscaled time keeps the countdown running whatever Time.timeScale is set to.
        m_ElapsedTime += Time.unscaledDeltaTime;
        if( AUTO_NEXT_TIME_SEC <= m_ElapsedTime )
        {
            OnTapCallcack();
        }
    }

    public void Open()
    {
        m_Animator.SetTrigger( "Open" );
    }
    public void ForceEnd()
    {
        BattleUI.Instance.PlayWipeAnimation( BattleUI.WipeType.ForceClose );
    }

    public bool IsOpen()
    {
        if( m_Animator.IsInTransition( 0 ) ) return false;
        if( m_Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "OpenLoop" ) ) return true;
        return false;
    }

    public bool IsTap()
    {
        return m_IsTaped;
    }

    public bool IsFinish()
    {
        return BattleUI.Instance.IsEndWipeAnimation;
    }

    private void OnTapCallcack()
    {
        // The flag lets the tap and the timeout share one path while starting the wipe only once.
        if( m_IsTaped == false )
        {
            BattleUI.Instance.PlayWipeAnimation( SQ_BattleCtrl.Instance.CloseWipeType );
        }
        m_IsTaped = true;
    }
}
