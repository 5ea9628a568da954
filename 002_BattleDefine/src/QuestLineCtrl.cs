/*
 * Drives one row of a quest list: it fills the row's texts, background, icons and cost labels from
 * a QuestVO and its QuestListVO, and keeps the remaining-time and act-point-campaign labels
 * current while the row is alive. Awake loads the localized format strings and prefixes once. Set
 * is then called per quest and stores the quest, list entry and limit time that Update,
 * UpdateActPointCampaign and the click callbacks read later. Reward icons are filled one per frame
 * by a coroutine, and IsLoadCompleted reports whether the filled ones have finished loading. A
 * separate group of methods plays, polls and resets the enemy level-up effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class QuestLineCtrl : MonoBehaviour
{
	/// <summary>
	/// Disables the ButtonCtrl component itself rather than calling SetInteractive. Set only calls
	/// SetInteractive(true), so a row disabled here stays disabled through later Set calls.
	/// </summary>
	public void SetDisable()
	{
		this.m_ButtonCtrl.enabled = false;
	}

	/// <summary>
	/// Checks only the first m_ItemNum reward controls. m_ItemNum is written when
	/// CreateDropItemIcon finishes, so until then this reads the count from the previous fill,
	/// which is 0 on a row's first use.
	/// </summary>
	public bool IsLoadCompleted
	{
		get
		{
			for (int i = 0; i < this.m_ItemNum; i++)
			{
				if (!this.m_QuestRewardPrefabCtrlList[i].IsLoadCompleted())
				{
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>
	/// Runs once per instance before any Set. It caches the day, hour and minute format strings in
	/// slots 0, 1 and 2 of m_HeldLimitTimeStrings, which GetLimitTime indexes directly. It also
	/// hides the consume-item icon and its loading indicator until a quest that uses them turns
	/// them on.
	/// </summary>
	private void Awake()
	{
		this.m_HeldLimitTimeStrings[0] = text_mast_Proxy.Get_string("QUEST_EVENT_LIMIT_DAY");
		this.m_HeldLimitTimeStrings[1] = text_mast_Proxy.Get_string("QUEST_EVENT_LIMIT_HOUR");
		this.m_HeldLimitTimeStrings[2] = text_mast_Proxy.Get_string("QUEST_EVENT_LIMIT_MINUTES");
		this.m_BossClearCntPrefixStr = text_mast_Proxy.Get_string("BOSS_CLEAR_CNT_PREFIX");
		this.m_LvUpEventClearCntPerfixStr = text_mast_Proxy.Get_string("LV_UP_EVENT_CLEAR_CNT_PREFIX");
		this.m_ActPointCostPrefixText.text = text_mast_Proxy.Get_string("QUEST_ACTPOINT_COST_PREFIX");
		this.m_ConsumeItemPrefixText.text = text_mast_Proxy.Get_string("QUEST_CONSUME_ITEM_COUNT_PREFIX");
		this.m_BossQuestClearCountPrefixText.text = this.m_BossClearCntPrefixStr;
		this.m_TimeStampToHideReceiveTimeLimit = game_const_mast_Proxy.Get_long("QUEST_PAGE_TIME_STAMP_TO_HIDE_RECEIVE_TIME_LIMIT");
		this.m_EnemyLvUpEffectMesh.enabled = false;
		this.m_RecommendForceText.text = text_mast_Proxy.Get_string("RECOMMENDED_STRENGTH_TEXT");
		// Writes a fixed label into the first Text component on the first child of the time-limit
		// object, so that child must exist and carry a Text.
		this.m_TimeLimit.transform.GetChild(0).gameObject.GetComponents<Text>()[0].text = "남은 시간 ";
		this.m_ConsumeItemImage.gameObject.SetActive(false);
		this.m_ConsumeItemLoadingObject.SetActive(false);
	}

	/// <summary>
	/// Clears the sprite and effect references. Setting m_ConsumeItemImage to null matters for icon
	/// loads that are still in flight: their callbacks check it and return early instead of
	/// touching a destroyed image.
	/// </summary>
	private void OnDestroy()
	{
		this.m_SpriteLineEasyBack = null;
		this.m_SpriteLineHardBack = null;
		this.m_SpriteLineEasyFreeBack = null;
		this.m_SpriteLineHardFreeBack = null;
		this.m_SpriteLineSpecialBack = null;
		this.m_SpriteLineEasyEventBack = null;
		this.m_SpriteLineHardEventBack = null;
		this.m_SpriteLineBossEventBack = null;
		this.m_SpriteLineHellEventBack = null;
		this.m_SpriteLineOnlyScenarioBack = null;
		this.m_SpriteLineCoopBack = null;
		for (int i = 0; i < this.m_SpriteTypeIcons.Length; i++)
		{
			this.m_SpriteTypeIcons[i] = null;
		}
		if (this.m_ConsumeItemImage != null)
		{
			if (this.m_ConsumeItemImage.sprite != null)
			{
				this.m_ConsumeItemImage.sprite = null;
			}
			this.m_ConsumeItemImage = null;
		}
		this.m_ImageTypeIcon.sprite = null;
		this.m_ImageTypeIcon = null;
		this.m_EnemyLvUpEffect = null;
		this.m_EnemyLvUpRecommendEffect = null;
	}

	public void SetInteractiveInfoButtonWithColorChange(bool enable)
	{
		this.m_InfoButtonCtrl.SetInteractive(enable);
	}

	public SlideContentCtrl GetSlideContent()
	{
		return this.m_SlideCtrl;
	}

	/// <summary>
	/// Rebuilds the whole row for a new quest. It first hides every optional piece, then picks a
	/// background and cost UI by event type, where a null or empty type means a regular quest.
	/// After that, the only-scenario battle type and difficulty 5 override the background. The
	/// method resets the elapsed-time counters, so Update's minute countdown restarts from a_Limit.
	/// </summary>
	public void Set(QuestVO a_QuestVO, QuestListVO a_QuestListVO, long a_Limit, Action<QuestVO> a_QuestInfoBuutonCallback)
	{
		// A null a_QuestListVO behaves like a regular quest with no event type. It also means
		// IsActPointCampaign returns false later.
		string eventType = string.Empty;
		if (a_QuestListVO != null)
		{
			eventType = a_QuestListVO.event_type;
		}
		this.m_QuestVO = a_QuestVO;
		this.m_QuestListVO = a_QuestListVO;
		this.m_HeldLimitTime = a_Limit;
		this.m_ElapseTime = 0f;
		this.m_UpdateMinutes = 0;
		this.SetStarDisPlay(a_QuestVO);
		// Returns after the stars are set and the fields are stored, so a row with no master data
		// keeps the rest of its previous contents.
		if (this.m_QuestVO.m_battle_quest_mast_VO == null)
		{
			this.m_BaseDebug.LogError("battle_quest_mast is NULL.");
			return;
		}
		// Names longer than 12 characters are cut to 11 characters plus an ellipsis. For example,
		// a 15-character name becomes 11 characters plus "…", which is 12 in total. The difficulty
		// suffix is appended before the cut, so it can be truncated too.
		int nameLengthMax = 12;
		string questName = a_QuestVO.m_battle_quest_mast_VO.quest_name;
		if (OutGameUtility.IsAddDifficultyName(eventType, this.m_QuestVO))
		{
			questName += " ";
			// SVO.m_DifficultyStrings is indexed with difficulty - 1, so a difficulty of 1 reads
			// slot 0.
			questName += SVO.m_DifficultyStrings[this.m_QuestVO.difficulty - 1];
		}
		if (questName.Length > nameLengthMax)
		{
			questName = questName.Substring(0, nameLengthMax - 1);
			questName += "…";
		}
		this.m_QuestNameText.text = questName;
		this.m_QuestNameText.transform.localPosition = this.QUEST_NAME_POS_DEFAULT;
		// The lambda reads this.m_QuestVO when it is clicked, not at the time it is registered. A
		// row reused by a later Set therefore reports the newer quest.
		this.m_InfoButtonCtrl.SetOnPointerClickCallback(delegate()
		{
			a_QuestInfoBuutonCallback(this.m_QuestVO);
		}, null);
		this.m_TimeLimit.SetActive(false);
		// The remaining time is shown only for event type "S", and only when the held limit value
		// is below the threshold loaded in Awake. Otherwise the label stays hidden, although
		// Update still refreshes its text.
		if (eventType == "S" && this.m_HeldLimitTime < this.m_TimeStampToHideReceiveTimeLimit)
		{
			this.m_TimeLimit.SetActive(true);
			this.m_TimeLimitValueText.text = this.GetLimitTime(this.m_HeldLimitTime);
		}
		// The coroutine is started through SA.m_AssetBundleManager rather than through this
		// component.
		SA.m_AssetBundleManager.StartCoroutine(this.CreateDropItemIcon());
		this.m_NewMark.SetActive(a_QuestVO.m_QuestClearType == QuestClearType.NEW);
		this.m_ClearMark.SetActive(a_QuestVO.m_QuestClearType == QuestClearType.CLEARED);
		// Every cost or count panel starts hidden here and is turned back on only by the
		// event-type block near the end of the method. This prevents a reused row from keeping
		// panels from its previous quest.
		this.m_ActPointCostUI.SetActive(false);
		this.m_BossQuestClearCountUI.SetActive(false);
		this.m_ConsumeItemCostUI.SetActive(false);
		this.m_ObjectRecommendCharacteristic.SetActive(false);
		for (int i = 0; i < this.m_DefendingCharaIconParents.Length; i++)
		{
			this.m_DefendingCharaIconParents[i].gameObject.SetActive(false);
		}
		this.m_ButtonCtrl.SetInteractive(true);
		this.m_SuppressionImageObject.SetActive(false);
		// Resets the lock coloring, so only the E6 branch below can leave the row in the locked
		// look.
		this.m_QuestLineChangeColorCtrl.AllChangeUnlockColor();
		if (string.IsNullOrEmpty(eventType))
		{
			// For regular quests, only difficulties 1 and 3 choose a sprite. Any other value
			// leaves the background from the previous Set, unless the overrides after the branch
			// replace it.
			if (a_QuestVO.quest_type == QuestVO.QUEST_TYPE_NORMAL)
			{
				if (a_QuestVO.difficulty == 1)
				{
					this.m_ImageBackGround.sprite = this.m_SpriteLineEasyBack;
				}
				if (a_QuestVO.difficulty == 3)
				{
					this.m_ImageBackGround.sprite = this.m_SpriteLineHardBack;
				}
			}
			else
			{
				if (a_QuestVO.difficulty == 1)
				{
					this.m_ImageBackGround.sprite = this.m_SpriteLineEasyFreeBack;
				}
				if (a_QuestVO.difficulty == 3)
				{
					this.m_ImageBackGround.sprite = this.m_SpriteLineHardFreeBack;
				}
			}
		}
		else
		{
			// The nested negated comparisons amount to a switch on the event type. "E1" is split
			// again into free-boss and other quests. "E2" uses the easy or hard event background.
			// "S" uses the special background, "U" the co-op background and "E5" the boss
			// background. "E6" and any other type use the easy event background.
			string selectedType = eventType;
			if (selectedType != null)
			{
				if (!(selectedType == "E1"))
				{
					if (!(selectedType == "E2"))
					{
						if (!(selectedType == "S"))
						{
							if (!(selectedType == "U"))
							{
								if (!(selectedType == "E5"))
								{
									if (!(selectedType == "E6"))
									{
										this.m_ImageBackGround.sprite = this.m_SpriteLineEasyEventBack;
									}
									else
									{
										// E6 hides the mission stars, shows the recommended
										// characteristic, and shows up to three icons for the
										// party that cleared the quest. The clear party is looked
										// up under the key "chapter-quest".
										this.m_ObjectStarRoot.SetActive(false);
										this.m_ObjectRecommendCharacteristic.SetActive(true);
										this.m_RecommendCharacteristicText.text = a_QuestVO.m_battle_quest_mast_VO.recommend_characteristic;
										this.m_ImageBackGround.sprite = this.m_SpriteLineEasyEventBack;
										string limitedQuestId = string.Format("{0}-{1}", a_QuestListVO.chapter_id, a_QuestVO.quest_id);
										List<string> clearParty = SVO.continual_battle_room.GetClearParty(a_QuestListVO.chapter_id, limitedQuestId);
										for (int i = 0; i < DEFENDING_CHARA_ICON_NUM_MAX; i++)
										{
											// Icon controllers are requested from the pool the
											// first time a slot is needed and then kept in
											// m_DefendingCharaIconCtrl across later Set calls.
											if (this.m_DefendingCharaIconCtrl[i] == null)
											{
												this.m_DefendingCharaIconCtrl[i] = SA.m_ItemIconPoolCtrl.Request(this.m_DefendingCharaIconParents[i]);
											}
											// A slot is shown only when the clear party has a
											// non-empty id at that index. The loop before the
											// branch has already hidden all parents, so missing
											// entries stay hidden.
											if (clearParty != null && i < clearParty.Count && !clearParty[i].IsNullOrNullStringOrEmpty())
											{
												this.m_DefendingCharaIconParents[i].gameObject.SetActive(true);
												string chara_id = SVO.chara_list.GetCharaVOByCharaGroupId(clearParty[i]).chara_id;
												this.m_DefendingCharaIconCtrl[i].Initialize(0, chara_id, null, RarityType.SR, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal", false);
												this.m_DefendingCharaIconCtrl[i].SetActiveRarity(false);
											}
										}
										EventChapterListVO eventChapterListVO = SVO.event_chapters.Find((EventChapterListVO x) => x.event_id == a_QuestListVO.event_id);
										// A cleared quest in an event whose quests are not all
										// cleared gets locked. The start button stops responding,
										// the suppression image appears, and the defending icons
										// and reward icons are added to the color controller
										// before all of them switch to the lock color.
										if (a_QuestVO.m_QuestClearType == QuestClearType.CLEARED && eventChapterListVO != null && !eventChapterListVO.IsAllQuestClear())
										{
											this.m_ButtonCtrl.SetInteractive(false);
											this.m_SuppressionImageObject.SetActive(true);
											this.m_QuestLineChangeColorCtrl.AddItemIconCtrlList(this.m_DefendingCharaIconCtrl);
											this.m_QuestLineChangeColorCtrl.AddQuestRewardPrefabCtrl(this.m_QuestRewardPrefabCtrlList);
											this.m_QuestLineChangeColorCtrl.AllChangeLockColor();
										}
									}
								}
								else
								{
									this.m_ImageBackGround.sprite = this.m_SpriteLineBossEventBack;
									if (a_QuestVO.IsLevelLimit)
									{
										// With a level limit, the count is capped at the limit.
										// For example, 3 clears with a limit of 5 shows "3/5",
										// while 7 clears shows "5/5".
										string clearCntStr = a_QuestVO.clear_cnt.ToString();
										string limitCntStr = a_QuestVO.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt.ToString();
										if (a_QuestVO.clear_cnt < a_QuestVO.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt)
										{
											this.m_BossQuestClearCountText.text = clearCntStr + "/" + limitCntStr;
										}
										else
										{
											this.m_BossQuestClearCountText.text = limitCntStr + "/" + limitCntStr;
										}
									}
									else
									{
										this.m_BossQuestClearCountText.text = a_QuestVO.clear_cnt.ToString();
									}
									// The consume-item icon is loaded only when the quest has a
									// consume item id. Without one, the act-point panel is shown
									// instead further down.
									if (!a_QuestVO.GetConsumeItemId().IsNullOrNullStringOrEmpty())
									{
										// The loading indicator is shown until the sprite callback
										// arrives. The count turns red when the owned count is
										// below the cost or the item is not in the box at all.
										this.SwitchLoadingAndConsumeItemIcon(true);
										int consumeItemCnt = a_QuestVO.GetConsumeItemCnt();
										this.m_ConsumeItemCntText.text = consumeItemCnt.ToString();
										ItemVO itemVoInfo = ItemBoxProxy.GetItemVoInfo(a_QuestVO.GetConsumeItemId());
										bool isEnoughItem = itemVoInfo != null && consumeItemCnt <= itemVoInfo.cnt;
										this.m_ConsumeItemCntText.color = ((!isEnoughItem) ? Color.red : Color.white);
										ResourceUtil.LoadItemIconSprite(a_QuestVO.GetConsumeItemId(), delegate(Sprite spt)
										{
											if (this.m_ConsumeItemImage == null)
											{
												return;
											}
											this.m_ConsumeItemImage.sprite = spt;
											this.SwitchLoadingAndConsumeItemIcon(false);
										}, string.Empty, true);
									}
								}
							}
							else
							{
								this.SwitchLoadingAndConsumeItemIcon(true);
								int coopConsumeItemCnt = a_QuestVO.GetConsumeItemCnt();
								this.m_ConsumeItemCntText.text = coopConsumeItemCnt.ToString();
								ItemVO coopItemVoInfo = ItemBoxProxy.GetItemVoInfo(a_QuestVO.GetConsumeItemId());
								bool isEnoughCoopItem = coopItemVoInfo != null && coopConsumeItemCnt <= coopItemVoInfo.cnt;
								this.m_ConsumeItemCntText.color = ((!isEnoughCoopItem) ? Color.red : Color.white);
								// For co-op rows, the sprite is loaded only if the player owns an
								// entry for the item. When there is no entry, the loading
								// indicator stays on.
								if (coopItemVoInfo != null)
								{
									ResourceUtil.LoadItemIconSprite(a_QuestVO.GetConsumeItemId(), delegate(Sprite spt)
									{
										if (this.m_ConsumeItemImage == null)
										{
											return;
										}
										this.m_ConsumeItemImage.sprite = spt;
										this.SwitchLoadingAndConsumeItemIcon(false);
									}, string.Empty, true);
								}
								this.m_ImageBackGround.sprite = this.m_SpriteLineCoopBack;
							}
						}
						else
						{
							this.m_ImageBackGround.sprite = this.m_SpriteLineSpecialBack;
						}
					}
					else
					{
						if (a_QuestVO.difficulty == 1)
						{
							this.m_ImageBackGround.sprite = this.m_SpriteLineEasyEventBack;
						}
						if (a_QuestVO.difficulty == 3)
						{
							this.m_ImageBackGround.sprite = this.m_SpriteLineHardEventBack;
						}
					}
				}
				else if (a_QuestVO.IsFreeBossQuest())
				{
					// A free boss quest under "E1" always shows the consume-item cost. The cost
					// and icon come from the quest's consume item whether or not the player owns
					// it.
					this.m_ImageBackGround.sprite = this.m_SpriteLineBossEventBack;
					this.SwitchLoadingAndConsumeItemIcon(true);
					int bossConsumeItemCnt = a_QuestVO.GetConsumeItemCnt();
					this.m_ConsumeItemCntText.text = bossConsumeItemCnt.ToString();
					ItemVO bossItemVoInfo = ItemBoxProxy.GetItemVoInfo(a_QuestVO.GetConsumeItemId());
					bool isEnoughBossItem = bossItemVoInfo != null && bossConsumeItemCnt <= bossItemVoInfo.cnt;
					this.m_ConsumeItemCntText.color = ((!isEnoughBossItem) ? Color.red : Color.white);
					ResourceUtil.LoadItemIconSprite(a_QuestVO.GetConsumeItemId(), delegate(Sprite spt)
					{
						if (this.m_ConsumeItemImage == null)
						{
							return;
						}
						this.m_ConsumeItemImage.sprite = spt;
						this.SwitchLoadingAndConsumeItemIcon(false);
					}, string.Empty, true);
					this.m_BossQuestClearCountText.text = a_QuestVO.clear_cnt.ToString();
				}
				else
				{
					if (a_QuestVO.difficulty == 1)
					{
						this.m_ImageBackGround.sprite = this.m_SpriteLineEasyEventBack;
					}
					if (a_QuestVO.difficulty == 3)
					{
						this.m_ImageBackGround.sprite = this.m_SpriteLineHardEventBack;
					}
				}
			}
		}
		// The base act-point cost. The campaign block below may replace it with the discounted
		// cost.
		this.m_ActPointCostText.text = a_QuestVO.cost.ToString();
		// The overrides run in a fixed order. Only-scenario is applied first and difficulty 5
		// after it, so a difficulty 5 only-scenario quest ends up with the hell background but
		// keeps the lowered name position.
		if (a_QuestVO.m_battle_quest_mast_VO.battle_type == OutGameConst.BATTLE_TYPE_ONLY_SCENARIO)
		{
			this.m_ImageBackGround.sprite = this.m_SpriteLineOnlyScenarioBack;
			this.m_QuestNameText.transform.localPosition = this.QUEST_NAME_POS_ONLY_SCENARIO;
		}
		if (a_QuestVO.difficulty == 5)
		{
			this.m_ImageBackGround.sprite = this.m_SpriteLineHellEventBack;
		}
		// Resizes the background to the chosen sprite's own pixel size, because the sprites can
		// differ in size.
		this.m_ImageBackGround.SetNativeSize();
		// When the recommended force is 0, the recommended-force object is hidden and its text is
		// cleared. Otherwise the value is computed with the event type taken into account.
		if (a_QuestVO.m_battle_quest_dificality_VO.recommended_force > 0u)
		{
			this.m_RecommendObject.SetActive(true);
			this.m_RecommendForce.text = OutGameUtility.GetRecommendedForce(a_QuestVO, eventType).ToString();
		}
		else
		{
			this.m_RecommendObject.SetActive(false);
			this.m_RecommendForce.text = string.Empty;
		}
		this.SetTypeIcon(a_QuestVO.m_battle_quest_mast_VO.battle_type);
		bool isNotOnlyScenario = a_QuestVO.m_battle_quest_mast_VO.battle_type != OutGameConst.BATTLE_TYPE_ONLY_SCENARIO;
		// Chooses which cost panels are shown. E1 free-boss quests show the clear count and the
		// consume item but keep the act-point panel hidden. E5 shows the clear count with the
		// level-up prefix. E5 and U show either the consume item or the act points, depending on
		// whether the quest has a consume item id. Every other type shows only the act points, and
		// only when the battle is not scenario-only.
		if (eventType == "E1" && a_QuestVO.IsFreeBossQuest())
		{
			this.m_BossQuestClearCountUI.SetActive(isNotOnlyScenario);
			this.m_BossQuestClearCountPrefixText.text = this.m_BossClearCntPrefixStr;
			this.m_ConsumeItemCostUI.SetActive(isNotOnlyScenario);
		}
		else if (eventType == "E5")
		{
			this.m_BossQuestClearCountUI.SetActive(true);
			this.m_BossQuestClearCountPrefixText.text = this.m_LvUpEventClearCntPerfixStr;
			this.m_ConsumeItemCostUI.SetActive(!a_QuestVO.GetConsumeItemId().IsNullOrNullStringOrEmpty());
			this.m_ActPointCostUI.SetActive(a_QuestVO.GetConsumeItemId().IsNullOrNullStringOrEmpty());
		}
		else if (eventType == "U")
		{
			this.m_BossQuestClearCountUI.SetActive(false);
			this.m_ConsumeItemCostUI.SetActive(!a_QuestVO.GetConsumeItemId().IsNullOrNullStringOrEmpty());
			this.m_ActPointCostUI.SetActive(a_QuestVO.GetConsumeItemId().IsNullOrNullStringOrEmpty());
		}
		else
		{
			this.m_ActPointCostUI.SetActive(isNotOnlyScenario);
		}
		// The discount label is cleared every time so that a reused row does not keep a previous
		// campaign. It is shown again only when a campaign is running and the quest costs at least
		// 1 act point.
		this.m_DiscountActPointText.text = string.Empty;
		this.m_DiscountActPoint.SetActive(false);
		this.m_SwitchAlphaTimeAndActPoint.Init(1f, 2f);
		if (this.m_QuestVO.m_battle_quest_mast_VO.battle_type != OutGameConst.BATTLE_TYPE_ONLY_SCENARIO)
		{
			if (this.IsActPointCampaign() && this.m_QuestVO.cost > 0)
			{
				this.m_ActPointCostText.text = this.m_QuestVO.campaign_cost.ToString();
				// The discount is shown as a whole percentage: an apply_value of 0.3 becomes
				// (int)30.0, which is 30. The cast truncates rather than rounds.
				this.m_DiscountActPointText.text = string.Format(text_mast_Proxy.Get_string("QUEST_DISCOUNT_ACT_POINT_TEXT"), (int)(this.m_QuestListVO.actPointCampaignVO.apply_value * 100.0));
				this.m_DiscountActPoint.SetActive(true);
			}
			else
			{
				this.m_SwitchAlphaTimeAndActPoint.ResetCanvasGroups();
			}
		}
		bool isLimitQuest = this.m_QuestVO.IsLimitQuest();
		this.m_LimitCharacterType.SetActive(isLimitQuest);
		this.m_SwitchAlphaActPointCostAndLimitCharaType.ResetCanvasGroups();
		if (isLimitQuest)
		{
			// Only a value that CharacterType defines is turned into a text key by appending it to
			// the prefix. Any other value clears the text and logs an error. The switcher between
			// act-point cost and character type is started only for limit quests.
			if (Enum.IsDefined(typeof(CharacterType), this.m_QuestVO.m_battle_quest_mast_VO.limit_chara_type_group))
			{
				string key = "QUEST_LIST_CHARACTER_TYPE_TEXT_" + a_QuestVO.m_battle_quest_mast_VO.limit_chara_type_group;
				this.m_LimitCharacterTypeText.text = text_mast_Proxy.Get_string(key);
			}
			else
			{
				this.m_LimitCharacterTypeText.text = string.Empty;
				this.m_BaseDebug.LogError("未定義のキャラクタータイプが設定されています：" + this.m_QuestVO.m_battle_quest_mast_VO.limit_chara_type_group);
			}
			this.m_SwitchAlphaActPointCostAndLimitCharaType.Init(1f, 2f);
		}
		// Stars are hidden when the quest has no missions at all, and also for scenario-only
		// battles. The drop list, recommended force and info button are hidden only for
		// scenario-only battles.
		if (a_QuestVO.IsNullAllMission())
		{
			this.m_ObjectStarRoot.SetActive(false);
		}
		else
		{
			this.m_ObjectStarRoot.SetActive(isNotOnlyScenario);
		}
		this.m_ObjectDropRoot.SetActive(isNotOnlyScenario);
		this.m_ObjectRecommendedForce.SetActive(isNotOnlyScenario);
		this.m_InfoButtonCtrl.gameObject.SetActive(isNotOnlyScenario);
	}

	/// <summary>
	/// Turns on one star for each true entry in mission_clear, matched by index, and turns off one
	/// for each false entry. m_Star needs at least as many entries as mission_clear has. A null
	/// list leaves the stars as they were.
	/// </summary>
	public void SetStarDisPlay(QuestVO a_QuestVO)
	{
		if (a_QuestVO.mission_clear == null)
		{
			return;
		}
		for (int i = 0; i < a_QuestVO.mission_clear.Count; i++)
		{
			this.m_Star[i].SetActive(a_QuestVO.mission_clear[i]);
		}
	}

	public void SetClearCntAndRecommendedForce(QuestVO a_QuestVO, string a_event_type)
	{
		if (a_QuestVO == null)
		{
			return;
		}
		// When the quest has no level-up clear limit (limit 0), the plain clear count is shown.
		// Otherwise it shows "AddLvClearCnt/limit", for example "2/5". This version does not cap
		// the count, unlike the E5 branch in Set.
		this.m_BossQuestClearCountText.text = ((a_QuestVO.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt == 0u) ? a_QuestVO.clear_cnt.ToString() : string.Format("{0}/{1}", a_QuestVO.AddLvClearCnt.ToString(), a_QuestVO.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt.ToString()));
		this.m_RecommendForce.text = OutGameUtility.GetRecommendedForce(a_QuestVO, a_event_type).ToString();
	}

	/// <summary>
	/// Resetting first stops the previous run and hides the mesh before it is shown again. The
	/// Complete handler is added on every call to this method.
	/// </summary>
	public void LevelUpEffectPlay()
	{
		this.ResetLevelUpEffect();
		this.m_EnemyLvUpEffectMesh.enabled = true;
		this.m_EnemyLvUpEffect.state.Complete += new Spine.AnimationState.CompleteDelegate(this.FinishSpineAnimation);
		this.m_EnemyLvUpEffect.state.SetAnimation(0, "animation", false);
		this.m_IsPlayingLvUpSpineEffect = true;
	}

	/// <summary>
	/// Runs when the Spine track completes. It hands over to the "Open" animator trigger and the
	/// particle effect, and clears the playing flag that IsLevelUpEffect checks.
	/// </summary>
	private void FinishSpineAnimation(Spine.AnimationState state, int trackIndex, int loopcount)
	{
		this.m_EnemyLvUpRecommendAnimator.SetTrigger("Open");
		this.m_EnemyLvUpRecommendEffect.Play();
		this.m_IsPlayingLvUpSpineEffect = false;
	}

	/// <summary>
	/// Returns true while the Spine part is still playing. After that, it returns true only when
	/// the animator is not in a transition and its current state on layer 0 is "OpenLoop".
	/// </summary>
	public bool IsLevelUpEffect()
	{
		return (!this.m_EnemyLvUpRecommendAnimator.IsInTransition(0) || this.m_IsPlayingLvUpSpineEffect) && (this.m_EnemyLvUpRecommendAnimator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop") || this.m_IsPlayingLvUpSpineEffect);
	}

	/// <summary>
	/// Hides the mesh and clears the playing flag before resetting the skeleton, so IsLevelUpEffect
	/// reads false until the effect is played again.
	/// </summary>
	public void ResetLevelUpEffect()
	{
		this.m_EnemyLvUpEffectMesh.enabled = false;
		this.m_IsPlayingLvUpSpineEffect = false;
		this.m_EnemyLvUpEffect.Reset();
	}

	/// <summary>
	/// Like the info button, the click reads m_Index and m_QuestVO when it happens, so it reports
	/// whatever the row was last set to.
	/// </summary>
	public void SetOnStartButtonClickCallback(Action<int, QuestVO> a_OnStartButtonClickCallback)
	{
		this.m_ButtonCtrl.SetOnPointerClickCallback(delegate()
		{
			a_OnStartButtonClickCallback(this.m_Index, this.m_QuestVO);
		}, null);
	}

	private void Update()
	{
		// Uses smoothDeltaTime and counts whole minutes. Each time 60 seconds build up, the
		// remaining-time text is recomputed with one more minute taken off, and the campaign state
		// is checked again. Any surplus above 60 is dropped when the counter is reset.
		this.m_ElapseTime += Time.smoothDeltaTime;
		if (this.m_ElapseTime >= 60f)
		{
			this.m_ElapseTime = 0f;
			this.m_UpdateMinutes++;
			this.m_TimeLimitValueText.text = this.GetLimitTime(this.m_HeldLimitTime);
			this.UpdateActPointCampaign();
		}
	}

	/// <summary>
	/// Only moves the display from the discounted state back to the base cost once the campaign is
	/// no longer in its window. Rows that start showing a discount are handled by Set, not here.
	/// </summary>
	private void UpdateActPointCampaign()
	{
		if (this.m_QuestVO == null)
		{
			return;
		}
		if (!this.IsActPointCampaign())
		{
			this.m_ActPointCostText.text = this.m_QuestVO.cost.ToString();
			this.m_DiscountActPointText.text = string.Empty;
			this.m_DiscountActPoint.SetActive(false);
			this.m_SwitchAlphaTimeAndActPoint.ResetCanvasGroups();
			return;
		}
	}

	/// <summary>
	/// True only while the current server time lies strictly between the campaign's from and to
	/// times, which are converted from Unix time to local DateTime. A missing list entry or a
	/// missing campaign counts as no campaign.
	/// </summary>
	private bool IsActPointCampaign()
	{
		if (this.m_QuestListVO == null)
		{
			return false;
		}
		if (this.m_QuestListVO.actPointCampaignVO == null)
		{
			return false;
		}
		DateTime fromTime = TimeUtil.UnixTimeToDateTime(this.m_QuestListVO.actPointCampaignVO.campaign_from_time).ToLocalTime();
		DateTime toTime = TimeUtil.UnixTimeToDateTime(this.m_QuestListVO.actPointCampaignVO.campaign_to_time).ToLocalTime();
		return (TimeUtil.GetNowDateTimeForSv() - fromTime).TotalSeconds > 0.0 && (toTime - TimeUtil.GetNowDateTimeForSv()).TotalSeconds > 0.0;
	}

	/// <summary>
	/// Picks the largest unit that is above zero. For example, 1 day and 5 hours shows the day
	/// string with 1, while 3 hours and 20 minutes shows the hour string with 3. Elapsed minutes
	/// from Update are subtracted first. A time that has run out or gone negative falls through to
	/// the minute string with 0.
	/// </summary>
	private string GetLimitTime(long time)
	{
		// Every entry of m_HeldLimitTimeStrings is used as a format string with one placeholder.
		string result = string.Format(this.m_HeldLimitTimeStrings[2], 0);
		TimeSpan remainTimeFromNowTime = TimeUtil.GetRemainTimeFromNowTime(time);
		remainTimeFromNowTime = remainTimeFromNowTime.Add(new TimeSpan(0, -this.m_UpdateMinutes, 0));
		if (remainTimeFromNowTime.Days > 0)
		{
			result = string.Format(this.m_HeldLimitTimeStrings[0], remainTimeFromNowTime.Days);
		}
		else if (remainTimeFromNowTime.Hours > 0)
		{
			result = string.Format(this.m_HeldLimitTimeStrings[1], remainTimeFromNowTime.Hours);
		}
		else if (remainTimeFromNowTime.Minutes > 0)
		{
			result = string.Format(this.m_HeldLimitTimeStrings[2], remainTimeFromNowTime.Minutes);
		}
		return result;
	}

	/// <summary>
	/// Fills reward slots in list order, one per frame because of the yield after each. Once the
	/// list is done, it records the count in m_ItemNum and hides the slots from that count up to
	/// index 3. The reward list cannot have more entries than m_QuestRewardPrefabCtrlList has
	/// slots.
	/// </summary>
	private IEnumerator CreateDropItemIcon()
	{
		int aMaxItemNum = 4;
		int aCount = 0;
		if (this.m_QuestVO != null && this.m_QuestVO.m_RewardList != null)
		{
			foreach (RewardBase RL in this.m_QuestVO.m_RewardList)
			{
				this.m_QuestRewardPrefabCtrlList[aCount].gameObject.SetActive(true);
				this.m_QuestRewardPrefabCtrlList[aCount].Init(RL);
				aCount++;
				yield return true;
			}
		}
		this.m_ItemNum = aCount;
		while (aCount < aMaxItemNum)
		{
			this.m_QuestRewardPrefabCtrlList[aCount].gameObject.SetActive(false);
			aCount++;
		}
	}

	/// <summary>
	/// Only the four listed battle types get an icon. Every other type leaves the icon hidden.
	/// </summary>
	private void SetTypeIcon(string type)
	{
		this.m_ImageTypeIcon.gameObject.SetActive(false);
		if (type == OutGameConst.BATTLE_TYPE_LIMIT_TIME)
		{
			this.SetIcon(TYPE_ID_LIMIT_TIME);
		}
		else if (type == OutGameConst.BATTLE_TYPE_BOSS)
		{
			this.SetIcon(TYPE_ID_BOSS);
		}
		else if (type == OutGameConst.BATTLE_TYPE_BOSS_AND_LIMIT_TIME)
		{
			this.SetIcon(TYPE_ID_LIMIT_TIME_AND_BOSS);
		}
		else
		{
			if (!(type == OutGameConst.BATTLE_TYPE_DEFENCE))
			{
				return;
			}
			this.SetIcon(TYPE_ID_DEFENCE);
		}
	}

	/// <summary>
	/// The type id indexes both m_SpriteTypeIcons and TYPE_ICON_POSITION, so both must be in the
	/// same order as the TYPE_ID constants.
	/// </summary>
	private void SetIcon(int type)
	{
		this.m_ImageTypeIcon.gameObject.SetActive(true);
		this.m_ImageTypeIcon.sprite = this.m_SpriteTypeIcons[type];
		this.m_ImageTypeIcon.SetNativeSize();
		this.m_ImageTypeIcon.transform.localPosition = this.TYPE_ICON_POSITION[type];
	}

	/// <summary>
	/// The icon is shown only when it already has a sprite and is not loading. The loading
	/// indicator simply follows the flag. So a row that is reused keeps showing its old sprite
	/// until the new load replaces it.
	/// </summary>
	private void SwitchLoadingAndConsumeItemIcon(bool isLoading)
	{
		if (this.m_ConsumeItemImage.sprite == null)
		{
			this.m_ConsumeItemImage.gameObject.SetActive(false);
		}
		else
		{
			this.m_ConsumeItemImage.gameObject.SetActive(!isLoading);
		}
		this.m_ConsumeItemLoadingObject.SetActive(isLoading);
	}

	/// <summary>
	/// These values index m_SpriteTypeIcons and TYPE_ICON_POSITION, so they must match the order of
	/// both arrays.
	/// </summary>
	private const int TYPE_ID_LIMIT_TIME = 0;

	private const int TYPE_ID_BOSS = 1;

	private const int TYPE_ID_LIMIT_TIME_AND_BOSS = 2;

	private const int TYPE_ID_DEFENCE = 3;

	public const int DROP_ITEM_MAX = 5;

	private const int DEFENDING_CHARA_ICON_NUM_MAX = 3;

	[SerializeField]
	private Sprite m_SpriteLineEasyBack;

	[SerializeField]
	private Sprite m_SpriteLineHardBack;

	[SerializeField]
	private Sprite m_SpriteLineEasyFreeBack;

	[SerializeField]
	private Sprite m_SpriteLineHardFreeBack;

	[SerializeField]
	private Sprite m_SpriteLineSpecialBack;

	[SerializeField]
	private Sprite m_SpriteLineEasyEventBack;

	[SerializeField]
	private Sprite m_SpriteLineHardEventBack;

	[SerializeField]
	private Sprite m_SpriteLineBossEventBack;

	[SerializeField]
	private Sprite m_SpriteLineHellEventBack;

	[SerializeField]
	private Sprite m_SpriteLineOnlyScenarioBack;

	[SerializeField]
	private Sprite m_SpriteLineCoopBack;

	[SerializeField]
	private Image m_ImageBackGround;

	[SerializeField]
	private Text m_QuestNameText;

	[SerializeField]
	private GameObject[] m_Star;

	[SerializeField]
	private GameObject m_ActPointCostUI;

	[SerializeField]
	private Text m_ActPointCostPrefixText;

	[SerializeField]
	private Text m_ActPointCostText;

	[SerializeField]
	private GameObject m_DiscountActPoint;

	[SerializeField]
	private Text m_DiscountActPointText;

	[SerializeField]
	private GameObject m_ConsumeItemCostUI;

	[SerializeField]
	private Text m_ConsumeItemPrefixText;

	[SerializeField]
	private Text m_ConsumeItemCntText;

	[SerializeField]
	private Image m_ConsumeItemImage;

	[SerializeField]
	private GameObject m_ConsumeItemLoadingObject;

	[SerializeField]
	private GameObject m_BossQuestClearCountUI;

	[SerializeField]
	private Text m_BossQuestClearCountPrefixText;

	[SerializeField]
	private Text m_BossQuestClearCountText;

	[SerializeField]
	private ButtonCtrl m_ButtonCtrl;

	[SerializeField]
	private ButtonCtrl m_InfoButtonCtrl;

	[SerializeField]
	private GameObject m_NewMark;

	[SerializeField]
	private GameObject m_ClearMark;

	[SerializeField]
	private Text m_RecommendForce;

	[SerializeField]
	private Text m_RecommendForceText;

	[SerializeField]
	private GameObject m_RecommendObject;

	[SerializeField]
	private GameObject m_TimeLimit;

	[SerializeField]
	private Text m_TimeLimitValueText;

	[SerializeField]
	private SlideContentCtrl m_SlideCtrl;

	[SerializeField]
	private QuestRewardPrefabCtrl[] m_QuestRewardPrefabCtrlList;

	[SerializeField]
	private Sprite[] m_SpriteTypeIcons;

	[SerializeField]
	private Image m_ImageTypeIcon;

	[SerializeField]
	private GameObject m_ObjectStarRoot;

	[SerializeField]
	private GameObject m_ObjectDropRoot;

	[SerializeField]
	private GameObject m_ObjectRecommendedForce;

	[SerializeField]
	private GameObject m_ObjectRecommendCharacteristic;

	[SerializeField]
	private Text m_RecommendCharacteristicText;

	[SerializeField]
	private GameObject m_SuppressionImageObject;

	/// <summary>
	/// Each of these three parents receives one pooled defending-character icon from the E6 branch
	/// of Set, at the same index.
	/// </summary>
	[SerializeField]
	private RectTransform[] m_DefendingCharaIconParents = new RectTransform[DEFENDING_CHARA_ICON_NUM_MAX];

	[SerializeField]
	private QuestLineLockChangeColorCtrl m_QuestLineChangeColorCtrl;

	[SerializeField]
	private SwitchTweenAlpha m_SwitchAlphaTimeAndActPoint;

	[SerializeField]
	private SwitchTweenAlpha m_SwitchAlphaActPointCostAndLimitCharaType;

	[SerializeField]
	private GameObject m_LimitCharacterType;

	[SerializeField]
	private Text m_LimitCharacterTypeText;

	[SerializeField]
	private SkeletonAnimation m_EnemyLvUpEffect;

	[SerializeField]
	private MeshRenderer m_EnemyLvUpEffectMesh;

	[SerializeField]
	private ParticleSystem m_EnemyLvUpRecommendEffect;

	[SerializeField]
	private Animator m_EnemyLvUpRecommendAnimator;

	private bool m_IsPlayingLvUpSpineEffect;

	private QuestVO m_QuestVO;

	private QuestListVO m_QuestListVO;

	private int m_Index;

	/// <summary>
	/// The number of reward slots filled by the last finished CreateDropItemIcon run.
	/// IsLoadCompleted checks only this many slots.
	/// </summary>
	public int m_ItemNum;

	private string[] m_HeldLimitTimeStrings = new string[3];

	/// <summary>
	/// The value passed to Set as a_Limit. It feeds TimeUtil.GetRemainTimeFromNowTime and is
	/// compared with m_TimeStampToHideReceiveTimeLimit.
	/// </summary>
	private long m_HeldLimitTime;

	private float m_ElapseTime;

	/// <summary>
	/// The number of whole minutes Update has counted since the last Set. GetLimitTime subtracts it
	/// from the remaining time.
	/// </summary>
	private int m_UpdateMinutes;

	private long m_TimeStampToHideReceiveTimeLimit;

	private float m_AlphaRatio;

	/// <summary>
	/// Pooled icons are kept here once requested, so later Set calls reuse them instead of
	/// requesting new ones.
	/// </summary>
	private cItemIconController[] m_DefendingCharaIconCtrl = new cItemIconController[DEFENDING_CHARA_ICON_NUM_MAX];

	private string m_BossClearCntPrefixStr;

	private string m_LvUpEventClearCntPerfixStr;

	/// <summary>
	/// The default quest-name position. Scenario-only quests move the name lower, to y -35.
	/// </summary>
	private readonly Vector3 QUEST_NAME_POS_DEFAULT = new Vector3(-57f, -10f, 0f);

	private readonly Vector3 QUEST_NAME_POS_ONLY_SCENARIO = new Vector3(-57f, -35f, 0f);

	/// <summary>
	/// Icon positions indexed by the TYPE_ID constants. The limit-time and defence icons sit
	/// slightly lower than the two boss icons.
	/// </summary>
	private readonly Vector3[] TYPE_ICON_POSITION = new Vector3[]
	{
		new Vector3(44f, -34.5f, 0f),
		new Vector3(44f, -26f, 0f),
		new Vector3(44f, -26f, 0f),
		new Vector3(44f, -33f, 0f)
	};

	private BaseDebug m_BaseDebug = new BaseDebug();
}
