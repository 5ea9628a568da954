/*
 * Adds a gift reward display and a level-up window to the character view message. Init hides both
 * and starts the base with auto-close off, whatever a_AutoClose says. SetActiveGiftItemDisplay
 * rebuilds the reward instance under the emitter from the first entry of the gift response.
 * OnDestroy destroys any instance still held.
 */
using UnityEngine;

public class GiftingCharacterViewMessageCtrl : CharacterViewMessageCtrl
{
	[SerializeField]
	public ButtonCtrl m_ButtonCtrl;

	[SerializeField]
	private Transform m_GiftItemEmitter;

    [SerializeField]
    private GameObject m_RewardPrefab;

    [SerializeField]
    private GameObject m_LevelupWindow;

    private RewardPrefabCtrl m_RewardCtrl;

	protected override void Awake()
	{
		base.Awake();
	}

	public override void Init(bool a_AutoClose = false)
	{
		this.m_GiftItemEmitter.gameObject.SetActive(false);

        this.m_LevelupWindow.SetActive(false);
		
		base.Init(false);
	}

    private void AllDestroyGameObjectAndCtrl()
    {
        if (this.m_RewardCtrl != null)
        {
            GameObject.Destroy(this.m_RewardCtrl.gameObject);
            this.m_RewardCtrl = null;
        }
    }

    void OnDestroy()
    {
        AllDestroyGameObjectAndCtrl();
        m_RewardPrefab = null;
    }

	public void SetActiveGiftItemDisplay(bool isActive)
	{
		this.m_GiftItemEmitter.gameObject.SetActive(isActive);

        // Any previous instance is destroyed first, so at most one reward instance exists at a
        // time.
        AllDestroyGameObjectAndCtrl();

		if (isActive)
		{
            // Needs at least one return_gift entry. The reward opens only once its Init reports
            // the loaded sprite through the callback.
            this.m_RewardCtrl = PrefabHolder.InstantiatePrefabTo<RewardPrefabCtrl>(this.m_RewardPrefab, this.m_GiftItemEmitter);
            this.m_RewardCtrl.Init(SVO.m_GiftingResponseVo.return_gift[0], 0, (sprite) =>
            {
                this.m_RewardCtrl.Open();
            }, 128.0f);
		}
	}
}
