using System;
using UnityEngine;

/// <summary>
///キャラ改築演出のスクリプト
/// </summary>
public class CharacterReviseEffectCtrl : MonoBehaviour
{
	/// <summary>
	/// MeshRenderer
	/// </summary>
	[SerializeField]
	MeshRenderer m_MeshRenderer;

	/// <summary>
	/// スパインアニメーション
	/// </summary>
	SkeletonAnimation m_SkeletonAnimation = null;

	/// <summary>
	/// RectTransform
	/// </summary>
	RectTransform m_RectTransform = null;


	/// <summary>
	/// CharaReviseEffectCtrlを使用し終わったかどうか
	/// </summary>
	public bool isCompleteAnimation { get; private set; }

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Init must run before Reset, SetPosition or Play, since they use the components cached
		// here.
		m_RectTransform = gameObject.GetComponent<RectTransform>();
		gameObject.layer = LayerMask.NameToLayer( "UI" );
		m_MeshRenderer.sortingLayerName = "FrontUI";
		m_MeshRenderer.sortingOrder = OutGameConst.RequestStartEndRendition_CharaSortOrder;
		m_SkeletonAnimation = gameObject.GetComponent<SkeletonAnimation>();
		// Starts hidden and not complete until Play is called.
		Reset();
	}

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		m_SkeletonAnimation.Reset();
		m_MeshRenderer.enabled = false;
		isCompleteAnimation = false;
	}

	/// <summary>
	/// 生成
	/// </summary>
	public void Make( Transform tran )
	{
		gameObject.transform.position = tran.position;
	}

	/// <summary>
	/// UIのPosition指定
	/// </summary>
	public void SetPosition( Vector2 position )
	{
		m_RectTransform.anchoredPosition = position;
	}

	/// <summary>
	/// 表示順の指定
	/// </summary>
	public void SetRenderOrderInLayer( string sortingLayerName, int sortingOrder )
	{
		m_MeshRenderer.sortingLayerName = sortingLayerName;
		m_MeshRenderer.sortingOrder = sortingOrder;
	}


	/// <summary>
	/// 再生
	///
	/// 再生速度：デフォルト
	/// ループ指定：する
	///
	/// </summary>
	public void Play( String key, bool isLoop = false )
	{
		// Spine再生設定
		m_MeshRenderer.enabled = true;
		// The handler is added on every Play and never removed, so repeated plays stack more
		// subscribers on the same state.
		m_SkeletonAnimation.state.Complete += FinishAnimation;
		m_SkeletonAnimation.state.SetAnimation( 0, key, isLoop );
	}

	/// <summary>
	///
	/// アニメーション終了
	///
	/// </summary>
	void FinishAnimation( Spine.AnimationState state, int trackIndex, int loopcount )
	{
		// Set on any track completing; it is only cleared again by Reset.
		isCompleteAnimation = true;
	}
}
