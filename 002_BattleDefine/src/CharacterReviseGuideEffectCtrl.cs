/*
 * Drives a Spine skeleton animation on a UI object. Init sets the layer and sorting, caches
 * components and hides the renderer through Reset. Play shows the object and starts an animation
 * on track 0, and its completion callback raises isCompleteAnimation until Reset clears it. Call
 * Init before Reset, Play or SetPosition, since they use the components it caches.
 */
using UnityEngine;

public class CharacterReviseGuideEffectCtrl : MonoBehaviour
{
	[SerializeField]
	private MeshRenderer m_MeshRenderer;

	private SkeletonAnimation m_SkeletonAnimation;

	private RectTransform m_RectTransform;

	public bool isCompleteAnimation { get; private set; }

	public void SetActive(bool active)
	{
		base.gameObject.SetActive(active);
	}

	public void Init(int gameObjectLayer = -1, string sortingLayerName = "FrontUI", int sortingOrder = 1)
	{
		m_RectTransform = base.gameObject.GetComponent<RectTransform>();
		// A negative layer, including the default -1, falls back to the layer named "UI".
		if (gameObjectLayer >= 0)
		{
			base.gameObject.layer = gameObjectLayer;
		}
		else
		{
			base.gameObject.layer = LayerMask.NameToLayer("UI");
		}
		m_MeshRenderer.sortingLayerName = sortingLayerName;
		m_MeshRenderer.sortingOrder = sortingOrder;
		m_SkeletonAnimation = base.gameObject.GetComponent<SkeletonAnimation>();
		Reset();
	}

	public void Reset()
	{
		m_MeshRenderer.enabled = false;
		isCompleteAnimation = false;
		m_SkeletonAnimation.Reset();
	}

	public void Make(Transform tran)
	{
		base.gameObject.transform.position = tran.position;
	}

	public void SetPosition(Vector2 position)
	{
		m_RectTransform.anchoredPosition = position;
	}

	public void Play(string key, bool isLoop = false)
	{
		SetActive(true);
		m_MeshRenderer.enabled = true;
		// Spine raises Complete at the end of each loop for looping animations, so
		// isCompleteAnimation turns true after the first cycle.
		m_SkeletonAnimation.state.Complete += FinishAnimation;
		m_SkeletonAnimation.state.SetAnimation(0, key, isLoop);
	}

	private void FinishAnimation(Spine.AnimationState state, int trackIndex, int loopcount)
	{
		isCompleteAnimation = true;
	}
}
