/*
 * Shows a dialog announcing a character-soul reward. Setup fills the icon and message from the
 * character master data, using a special icon and UR text for UR-rarity characters. Open, close
 * and item-update requests are held as flags that Update carries out once the Animator reaches the
 * matching loop state, and the after-open and after-close callbacks run as soon as the trigger is
 * set. OpenRq schedules a delayed acquisition SE. UpdateItem plays it again on every update except
 * the first one after an open. Update also drives a background fade that SetBGFade starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CharaSoulDialogCtrl :  BaseDialogCtrl  {

	[SerializeField]
	protected Animator m_Animator;

	[SerializeField][Header("アイテム画像")]
	private Image m_ItemImage;
	[SerializeField][Header("メッセージ")]
	private Text m_MessageText;
	[SerializeField][Header("黒フェード画像")]
	private Image m_Fade;
	[SerializeField][Header("画面をタップして次へボタン")]
	private ButtonCtrl m_NextButton;
	[SerializeField][Header("画面下のフェードイメージ")]
		private Image m_BottomFadeImage;
	
	#region カラー変更値
	/// <summary>
	/// State for the background fade: elapsed seconds, the start and end colours, and a duration of
	/// 0.45 seconds.
	/// </summary>
	private float m_ElapsedTime;
	private Color m_StartColor;
	private Color m_TargetColor;
	private const float m_ChangeColorTime = 0.45f;

	/// <summary>
	/// The fade runs between black at alpha 200 of 255 and fully transparent black.
	/// </summary>
	private static readonly Color32  BG_BLACK_COLOR = new Color32( 0, 0, 0, 200 );
	private static readonly Color32  BG_CLEAR_COLOR= new Color32( 0, 0, 0, 0 );	
	#endregion
	//初回オープンかどうか
	private bool m_IsFirstOpen = false;
	//ダイアログを開く
	private bool m_OpenRq = false;
	//ダイアログを閉じる
	private bool m_CloseRq = false;
	//背景の黒フェード
	private bool m_BGFadeRq = false;
	//クリック不可
	public bool m_ClickLock = false;
	//ダイアログを開いて完了させる
	private bool m_IsOpenCompleteRq = false;
	//アイテムを更新
	private bool m_UpdateItemRq = false;
	//Animation終了時の処理
	private System.Action m_OnFinishAnim = null;
	//ダイアログが開き終えた時の処理
	private System.Action m_OnComplete = null;
	//ダイアログを開いたあとに何かするコールバック
	System.Action m_CalleBackAfterOpening = null;
	//ダイアログを閉じたあとに何かするコールバック
	System.Action m_CalleBackAfterCloseing = null;

	//魂の獲得SEの再生を遅らせます
	private const float CHARA_SOUL_SE_PLAY_WAIT_TIME = 0.3f;
	
	private void Awake()
	{
	}
	
	//=================================================================
	
	#region 初期化
	public void Setup(RewardBase reward , System.Action onComplete =null)
	{
		// The reward must be a CharaRewardVO. Otherwise the as-cast yields null and reading
		// chara_id below throws.
		CharaRewardVO charaReward = reward as CharaRewardVO;
		m_OnComplete = onComplete;
		// onComplete runs immediately, before the icon and message are filled in.
		if(m_OnComplete != null)
			m_OnComplete();
		
		//メッセージ
		chara_mast_VO CharaMast = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id( charaReward.chara_id );
		if(CharaMast != null)
		{
			// UR characters get the special soul icon and UR text; every other rarity gets the
			// regular soul icon and SR text.
			if(CharaMast.rarity == (uint)RarityType.UR)
			{
				// The sprite arrives through a callback, possibly later, and the image is replaced
				// only when a sprite was returned.
				ResourceUtil.LoadItemIconSprite(OutGameConst.charaSpecialSoulID, (Sprite sp) =>{
					if(sp != null){
						m_ItemImage.sprite = sp;
					}
				});
				m_MessageText.text = string.Format(
					text_mast_Proxy.Get_string("CHARA_RANK_UP_SOUL"),
					CharaMast.chara_name,
					text_mast_Proxy.Get_string("CHARA_UR_SOUL")
					);
			}
			else
			{
				ResourceUtil.LoadItemIconSprite(OutGameConst.charaSoulID, (Sprite sp) =>{
					if(sp != null){
						m_ItemImage.sprite = sp;
					}
				});
				m_MessageText.text = string.Format(
					text_mast_Proxy.Get_string("CHARA_RANK_UP_SOUL"),
					CharaMast.chara_name, 
					text_mast_Proxy.Get_string("CHARA_SR_SOUL")
					);
			}
		}
		else
		{
			// Without master data no icon is loaded, and the message is formatted with a single
			// generic text argument.
			m_MessageText.text = string.Format(
				text_mast_Proxy.Get_string("CHARA_RANK_UP_SOUL"),
				text_mast_Proxy.Get_string("ACCESSORY_SORT_ITEM")
				);
		}
	}
	
	public void SetButtonCallBack(System.Action onClick)
	{
		m_NextButton.SetOnPointerClickCallback(onClick);
	}
	
	
	
	#endregion
	
	#region キャラソウル獲得ダイア共通処理
	//-----------------------------------------------------------------
	private void PlayGetCharaSoulSE()
	{
		SA.m_SoundManagerCtrl.PlaySE( OutGameConst.CharaGetDialogSE, 1.0f,1.0f);
	}
	#endregion
	
	//=================================================================
	#region 表示系
	//=================================================================
	#region UpdateCharaSoul
	/** UpdateCharaSoul **/
	public void RequestUpdate()
	{
		m_UpdateItemRq = true;
	}//func
	//-----------------------------------------------------------------
	public bool IsUpdateItem()
	{
		// Without an Animator this and IsOpen report true while IsClose reports false, so open
		// requests never fire in that case.
		if( m_Animator == null ){

			return true;
		}
		if( m_Animator.IsInTransition(0) )
		{
			return false;
		}
		if( m_Animator.GetCurrentAnimatorStateInfo(0).IsName( "UpdateLoop" ) )
		{
			return true;	
		}
		return false;
	}//func
	//-----------------------------------------------------------------
	private void UpdateItem()
	{
		m_Animator.SetTrigger("Update");
		
		// OpenRq has already scheduled the SE for the first update after an open, so that update
		// skips it; later updates each schedule their own.
		if(!m_IsFirstOpen)
		{
			//魂獲得SEを遅趨して再生します
			StartCoroutine(OutGameUtility.CoWaitTime(CHARA_SOUL_SE_PLAY_WAIT_TIME,() => 
			    {
				PlayGetCharaSoulSE();
			}
			));
		}
		
		m_IsFirstOpen = false;
	}//func
	//-----------------------------------------------------------------
	#endregion	
	//=================================================================
	#region ChangeBGFadeColor
	/** ChangeBGFadeColor **/
	private void ChangeBGFadeColor()
	{
		// Each frame adds Time.deltaTime and lerps from start to target. For example, 0.225 s into
		// a fade from clear gives progress 0.5, an alpha of about 100/255. On reaching 0.45 s the
		// colour snaps to the target, the request is cleared and m_OnFinishAnim runs.
		if(m_ElapsedTime < m_ChangeColorTime)
		{
			m_ElapsedTime += Time.deltaTime;
			Color ret;
			if(m_ElapsedTime < m_ChangeColorTime)
			{
				float progress = m_ElapsedTime / m_ChangeColorTime;
				ret = Color.Lerp(m_StartColor, m_TargetColor, progress);
			}
			else
			{
				ret = m_TargetColor;
				m_Fade.color = ret;
				m_BGFadeRq = false;
				if(m_OnFinishAnim != null)m_OnFinishAnim();
			}
			m_Fade.color = ret;
		}
	}//func
	//-----------------------------------------------------------------
	private void SetBGFade(bool isFadeIn)
	{
		if(isFadeIn)
		{
			m_TargetColor = BG_BLACK_COLOR;
		}
		else
		{
			m_TargetColor = BG_CLEAR_COLOR;
		}
		
		// Starting from the current colour lets a fade reversed midway carry on from where it is,
		// without a jump.
		m_ElapsedTime = 0f;
		m_StartColor  = m_Fade.color;
		m_BGFadeRq = true;
	}//func

	#endregion	
	
	//=================================================================
	#region Diaog Open		
	//-----------------------------------------------------------------
	/** Dialog Open. **/
	public void OpenRq( System.Action a_CalleBackAfterOpening = null )
	{
		m_CalleBackAfterOpening = a_CalleBackAfterOpening;

		m_OpenRq = true;
		m_CloseRq = false;
		
		// Flags the open so that the first UpdateItem does not play a second SE on top of the one
		// scheduled here.
		m_IsFirstOpen = true;
		
		//魂獲得SEを遅趨して再生します
		StartCoroutine(OutGameUtility.CoWaitTime(CHARA_SOUL_SE_PLAY_WAIT_TIME,
		                                         () =>
		                                         {
			PlayGetCharaSoulSE();
		} ) ) ;
	}	
	//-----------------------------------------------------------------
	/** Request To Close Dialog. **/
	public void CloseRq( System.Action a_CalleBackAfterCloseing = null )
	{
		m_CalleBackAfterCloseing = a_CalleBackAfterCloseing;

		m_OpenRq = false;
		m_CloseRq = true;
	}//func
	//-----------------------------------------------------------------
	/** Is Dialog Close. **/
	public bool IsClose()
	{
		if( m_Animator == null )
		{
			return false;
		}
		if( m_Animator.IsInTransition(0) )
		{
			return false;
		}
		if( m_Animator.GetCurrentAnimatorStateInfo(0).IsName( "CloseLoop" ) )
		{
			return true;	
		}
		return false;
	}//func
	//-----------------------------------------------------------------
	/** Is Dialog Open. **/
	public bool IsOpen()
	{
		if( m_Animator == null )
		{
			return true;
		}
		if( m_Animator.IsInTransition(0) )
		{
			return false;
		}
		
		if( m_Animator.GetCurrentAnimatorStateInfo(0).IsName( "OpenLoop" ) )
		{
			return true;	
		}
		
		return false;
	}//func
	//-----------------------------------------------------------------
	/** Open. **/
	public void Open()
	{
		m_Animator.SetTrigger("Open");
	}//func
	//-----------------------------------------------------------------
	/** Close. **/
	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}//func
	//-----------------------------------------------------------------
	#endregion
	//=================================================================
	#endregion
	#region Monobehaviour Func.
	/** Update. **/
	void Update()
	{
		if( m_BGFadeRq == true )
		{
			// The fade advances before the requests are handled, once per frame while requested.
			ChangeBGFadeColor();
		}
		
		if( m_OpenRq == true )
		{
			if( true == IsClose() )
			{
				Open();

				// Runs right after the Open trigger is set, not when the opening animation
				// finishes.
				if(null != m_CalleBackAfterOpening){
					m_CalleBackAfterOpening(); 
				}

				m_OpenRq = false;
			}
		}
		
		if( m_CloseRq == true )
		{
			// A close is accepted from either the OpenLoop or the UpdateLoop state.
			if( true == IsOpen() || true == IsUpdateItem() )
			{
				Close();

				if( null != m_CalleBackAfterCloseing ){
					m_CalleBackAfterCloseing();
				}

				m_CloseRq = false;
			}
		}
		if( m_IsOpenCompleteRq == true )
		{
			if( IsOpen() == true )
			{
				m_IsOpenCompleteRq = false;	
			}
		}
		if( m_UpdateItemRq == true )
		{
			// An update is accepted from UpdateLoop or OpenLoop, so item updates can repeat after
			// the dialog has opened.
			if( true == IsUpdateItem() || true == IsOpen())
			{
				UpdateItem();
				m_UpdateItemRq = false;
			}
		}
	}
	#endregion		

}
