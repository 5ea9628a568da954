/*
 * Drives the equipment slot row of the character screen. Each CharacterEquipSlotCtrl receives the
 * viewed character's slot data, the click callbacks, and open and locked flags. Init stores the
 * callbacks and creates accessory prefab instances only on its first call, then always refreshes
 * through UpdateInfomation, which can also be called on its own. IsLoadComplete reports true only
 * when every slot controller has finished loading.
 */
using System;
using UnityEngine;

public class CharacterEquipInfoCtrl : MonoBehaviour
{
    [SerializeField] private GameObject			m_AccessoryPrefab					= default;// アクセサリーのプレハブ
    /// <summary>
    /// Indexed the same as SVO.on_view_chara.slot, so that slot array must have an entry for every
    /// element here.
    /// </summary>
    [SerializeField] private CharacterEquipSlotCtrl[] m_EquipSlotCtrls = new CharacterEquipSlotCtrl[6];
    [SerializeField] private GameObject			m_StatusObject						= default;// ステータスのゲームオブジェクト
	[SerializeField] private ButtonCtrl			m_AutoEquipButton					= default;// オート装備の親オブジェクト
    private Action<int>                         m_SlotClickCallback                 = default;// スロットをクリックした時のコールバック
    private Action<AccessoryVO>                 m_SlotInfoClickCallback             = default;// スロットの情報をクリックした時のコールバック
    /// <summary>
    /// Guards the one-time setup in Init.
    /// </summary>
    private bool                                m_IsInitialize                      = default;// 初期化済みか

    private BaseDebug m_baseDebug = new BaseDebug();

	//============================================================
	//プロパティ
	//============================================================
	public ButtonCtrl autoEquipButton { get { return m_AutoEquipButton; } }
	public GameObject statusObject { get { return m_StatusObject; } }
	//============================================================
	// 全て読み込みが終わっているか
	//============================================================
	public bool IsLoadComplete
	{
		get
		{
			// An empty slot array counts as loaded and returns true.
			foreach (CharacterEquipSlotCtrl equipSlotCtrl in m_EquipSlotCtrls)
			{
				if (equipSlotCtrl.m_IsLoadComplete == false)
				{
					return false;
				}
			}
			return true;
		}
	}

    //============================================================
    /**
     * 実行時処理
     */
    //============================================================
    private void Awake()
    {
    }

    //============================================================
    /**
     * ゲームオプジェクトの破棄処理
     */
    //============================================================
    private void OnDestroy()
    {
        m_AccessoryPrefab = null;
        m_StatusObject = null;
    }

	//============================================================
	//リセット
	//============================================================
	public void Reset()
	{
		// Resets each slot without creating new prefab instances or clearing the stored callbacks.
		for(int i = 0 ; i < m_EquipSlotCtrls.Length ; i++)
		{
			m_EquipSlotCtrls[i].Reset();
		}
	}

    //============================================================
    //初期化
    //============================================================
    public void Init(Action<int> slotClickCallback, Action<AccessoryVO> slotInfoClickCallback)
    {
        // After the first call this block is skipped, so the callbacks passed then stay in place
        // and later ones are ignored.
        if (!m_IsInitialize)
        {
            m_SlotClickCallback = slotClickCallback;
            m_SlotInfoClickCallback = slotInfoClickCallback;

            for (int i = 0; i < m_EquipSlotCtrls.Length; i++)
            {
                m_EquipSlotCtrls[i].Reset();

                // Only slots reporting HasAccessoryChild get a new instance of the accessory
                // prefab.
                if (m_EquipSlotCtrls[i].HasAccessoryChild() == true)
                {
                    m_EquipSlotCtrls[i].Init(GameObject.Instantiate(m_AccessoryPrefab));
                }
            }

            m_IsInitialize = true;
        }

        // The refresh runs on every Init call, including repeat calls.
        UpdateInfomation();

        m_baseDebug.on = true;

        return;
    }

    //============================================================
    /**
     * 情報の更新
     */
    //============================================================
    public void UpdateInfomation()
    {
        // Read once before the loop so every slot uses the same value.
        bool is_clear_continual_battle_all_quest = SVO.IsPlayingContinualBattleAllQuestClear;

        for (int i = 0; i < m_EquipSlotCtrls.Length; i++)
        {
            // Callbacks are reassigned on each refresh.
            m_EquipSlotCtrls[i].SetClickCallback(m_SlotClickCallback);
            m_EquipSlotCtrls[i].SetInfoClickCallback(m_SlotInfoClickCallback);

            //他のスロットがまだ解放されていない場合
            if (i >= SVO.on_view_chara.GetReleasedSlotCount())
            {
                // Slots at or beyond the released count are passed as not open and not locked; for
                // example, with 4 released, slots 4 and 5 are closed.
                m_EquipSlotCtrls[i].SetInformation(SVO.on_view_chara.slot[i], false, false);
                continue;
            }

            // A slot is marked locked only during a continual battle that is not all cleared, when
            // the room locks that slot's accessory uqid.
            if (is_clear_continual_battle_all_quest == false
                && SVO.IsPlayingContinualBattle == true
                && SVO.continual_battle_room.IsLockedAccessory(SVO.on_view_chara.slot[i].accessory_uqid) == true)
            {
                m_EquipSlotCtrls[i].SetInformation(SVO.on_view_chara.slot[i], true, true);
            }
            else
            {
                m_EquipSlotCtrls[i].SetInformation(SVO.on_view_chara.slot[i], true, false);
            }
        }
    }
}
