/*
 * Describes one chapter's quests in two dictionaries, quest and free_quest, each mapping an int
 * key to a list of QuestVO. IsAllClearedNormalQuest and GetFreeQuestConsumeItemId index that key
 * as a difficulty. The counting members walk both dictionaries and skip either one when it is
 * null. The chapter's kind and timing come from chapter_type, event_type, flag and the from/to
 * times, and GetClientMaster attaches the battle_chapter_mast_VO that matches chapter_id.
 * IsClearedEvenOne compares against the shared SVO.battle_quest, so that must be set before it is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class QuestListVO
{
	/// <summary>
	/// Backing field for chapter_type. The constructor starts it at "N", and the setter stops it
	/// from keeping any value that IsNullOrNullStringOrEmpty accepts.
	/// </summary>
	private string m_chapter_type;

	public QuestListVO()
	{
		this.remain_quest = 0;
		this.flag = string.Empty;
		this.from_time = 0L;
		this.to_time = 0L;
		this.chapter_id = string.Empty;
		this.chapter_type = "N";
		this.quest = new Dictionary<int, List<QuestVO>>();
		this.free_quest = new Dictionary<int, List<QuestVO>>();
		this.chapter_no = 0;
		this.actPointCampaignVO = null;
	}

	public int remain_quest { get; set; }

	public string flag { get; set; }

	public long from_time { get; set; }

	public long to_time { get; set; }

	public string chapter_type
	{
		get
		{
			return this.m_chapter_type;
		}
		set
		{
			// Such values fall back to "N". IsInHeldTime treats "N" as always open, and
			// IsSeparatedByDifficultyOnList treats it as split by difficulty.
			if (value.IsNullOrNullStringOrEmpty())
			{
				this.m_chapter_type = "N";
			}
			else
			{
				this.m_chapter_type = value;
			}
		}
	}

	public bool IsEvent()
	{
		// Returns true only when chapter_type is "S" and event_type is anything other than "S",
		// null included.
		return this.m_chapter_type == "S" && this.event_type != "S";
	}

	public bool IsSeparatedByDifficultyOnList()
	{
		// Returns true for any "N" chapter whatever its event_type, and otherwise only for event
		// types "E1" and "E2".
		return this.chapter_type == "N" || this.event_type == "E2" || this.event_type == "E1";
	}

	public string chapter_id { get; set; }

	public string event_type { get; set; }

	public string event_id { get; set; }

	public Dictionary<int, List<QuestVO>> quest { get; set; }

	public Dictionary<int, List<QuestVO>> free_quest { get; set; }

	public int chapter_no { get; set; }

	public QuestCampaignVO actPointCampaignVO { get; set; }

	/// <summary>
	/// Totals the list lengths across both dictionaries; GetProgDenominator computes the same
	/// number.
	/// </summary>
	public int m_QuestCount
	{
		get
		{
			int count = 0;
			if (this.quest != null)
			{
				foreach (int key in this.quest.Keys)
				{
					count += this.quest[key].Count;
				}
			}
			if (this.free_quest != null)
			{
				foreach (int key in this.free_quest.Keys)
				{
					count += this.free_quest[key].Count;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Counts quests whose flag is exactly "cleared", the same count GetProgNumerator gives. This
	/// uses flag, while IsAllCleared checks m_QuestClearType.
	/// </summary>
	public int m_QuestClearedCount
	{
		get
		{
			int count = 0;
			if (this.quest != null)
			{
				foreach (int key in this.quest.Keys)
				{
					count += (from q in this.quest[key]
					where q.flag == "cleared"
					select q).ToList<QuestVO>().Count;
				}
			}
			if (this.free_quest != null)
			{
				foreach (int key in this.free_quest.Keys)
				{
					count += (from q in this.free_quest[key]
					where q.flag == "cleared"
					select q).ToList<QuestVO>().Count;
				}
			}
			return count;
		}
	}

	public bool IsPrologueChapter
	{
		get
		{
			return tutorial_party_mast_Proxy.IsPrologueChapter(this.chapter_id);
		}
	}

	/// <summary>
	/// The result is truncated toward zero: 3 cleared out of 8 gives 37.5, returned as 37. With no
	/// quests it returns 0 instead of dividing by zero.
	/// </summary>
	public int QuestClearRate
	{
		get
		{
			int result = 0;
			if (this.m_QuestCount > 0)
			{
				result = (int)((float)this.m_QuestClearedCount / (float)this.m_QuestCount * 100f);
			}
			return result;
		}
	}

	/// <summary>
	/// Adds the length of each quest's mission_clear list and skips quests whose list is null.
	/// </summary>
	public int m_MissionCount
	{
		get
		{
			int count = 0;
			if (this.quest != null)
			{
				foreach (int key in this.quest.Keys)
				{
					foreach (QuestVO current in this.quest[key])
					{
						if (current.mission_clear != null)
						{
							count += current.mission_clear.Count;
						}
					}
				}
			}
			if (this.free_quest != null)
			{
				foreach (int key in this.free_quest.Keys)
				{
					foreach (QuestVO current in this.free_quest[key])
					{
						if (current.mission_clear != null)
						{
							count += current.mission_clear.Count;
						}
					}
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Counts only the true entries of mission_clear. For example, lists [true, false, true] and
	/// [false, false, false] give 2.
	/// </summary>
	public int m_MissionAchievementCount
	{
		get
		{
			int count = 0;
			if (this.quest != null)
			{
				foreach (int key in this.quest.Keys)
				{
					foreach (QuestVO current in this.quest[key])
					{
						foreach (bool isCleared in current.mission_clear)
						{
							if (isCleared)
							{
								count++;
							}
						}
					}
				}
			}
			if (this.free_quest != null)
			{
				foreach (int key in this.free_quest.Keys)
				{
					foreach (QuestVO current in this.free_quest[key])
					{
						foreach (bool isCleared in current.mission_clear)
						{
							if (isCleared)
							{
								count++;
							}
						}
					}
				}
			}
			return count;
		}
	}

	/// <summary>
	/// Returns false at the first quest in either dictionary whose IsNullAllMission is false. It
	/// returns true when every quest reports true, or when both dictionaries are null or empty.
	/// </summary>
	public bool IsNullAllQuestMission
	{
		get
		{
			if (this.quest != null && this.quest.Count > 0)
			{
				foreach (int key in this.quest.Keys)
				{
					foreach (QuestVO current in this.quest[key])
					{
						if (!current.IsNullAllMission())
						{
							return false;
						}
					}
				}
			}
			if (this.free_quest != null && this.free_quest.Count > 0)
			{
				foreach (int key in this.free_quest.Keys)
				{
					foreach (QuestVO current in this.free_quest[key])
					{
						if (!current.IsNullAllMission())
						{
							return false;
						}
					}
				}
			}
			return true;
		}
	}

	public battle_chapter_mast_VO m_battle_area_mast_VO { get; set; }

	public int GetProgDenominator()
	{
		int count = 0;
		if (this.quest != null)
		{
			foreach (int key in this.quest.Keys)
			{
				count += this.quest[key].Count;
			}
		}
		if (this.free_quest != null)
		{
			foreach (int key in this.free_quest.Keys)
			{
				count += this.free_quest[key].Count;
			}
		}
		return count;
	}

	public int GetProgNumerator()
	{
		// i is reset for each key, and only flags equal to "cleared" are counted, matching
		// m_QuestClearedCount.
		int i = 0;
		int clearedCount = 0;
		if (this.quest != null)
		{
			foreach (int key in this.quest.Keys)
			{
				i = 0;
				while (i < this.quest[key].Count)
				{
					if (this.quest[key][i].flag == "cleared")
					{
						clearedCount++;
					}
					i++;
				}
			}
		}
		if (this.free_quest != null)
		{
			foreach (int key in this.free_quest.Keys)
			{
				i = 0;
				while (i < this.free_quest[key].Count)
				{
					if (this.free_quest[key][i].flag == "cleared")
					{
						clearedCount++;
					}
					i++;
				}
			}
		}
		return clearedCount;
	}

	public bool IsChapterLocked()
	{
		// Only the exact flag value "locked" counts as locked.
		return this.flag == "locked";
	}

	public void SetChapterNumber(int a_Number)
	{
		this.chapter_no = a_Number;
	}

	/// <summary>
	/// アセットバンドルが更新されたらこのメソッドを呼んでください
	/// </summary>
	public void GetClientMaster()
	{
		// Looks up the chapter master by chapter_id; m_battle_area_mast_VO can end up null when
		// the proxy returns none.
		this.m_battle_area_mast_VO = battle_chapter_mast_Proxy.Get_battle_chapter_VO_From_id(this.chapter_id);
		if (this.m_battle_area_mast_VO == null)
		{
			return;
		}
	}

	/// <summary>
	/// 全てのクエストをクリアしているかどうか
	/// </summary>
	private bool IsAllCleared(Dictionary<int, List<QuestVO>> quest)
	{
		if (quest != null && quest.Count > 0)
		{
			foreach (int current in quest.Keys)
			{
				List<QuestVO> quests = quest[current];
				for (int i = 0; i < quests.Count; i++)
				{
					if (quests[i].m_QuestClearType != QuestClearType.CLEARED)
					{
						return false;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// スペシャルクエスト（ノーマル・フリー）が全てクリア状態かどうか
	/// </summary>
	public bool IsAllClearedSpecialQuest()
	{
		return this.IsAllCleared(this.quest) && this.IsAllCleared(this.free_quest);
	}

	/// <summary>
	/// ノーマルクエスト（エキストラ除く）の難易度（easy,normal,hard）が全てクリア状態かどうか
	/// </summary>
	public bool IsAllClearedNormalQuest(int difficultyId)
	{
		if (this.quest != null && this.quest.Count > 0)
		{
			if (!this.quest.ContainsKey(difficultyId))
			{
				return false;
			}
			for (int i = 0; i < this.quest[difficultyId].Count; i++)
			{
				if (this.quest[difficultyId][i].flag.IsNullOrNullStringOrEmpty())
				{
					return false;
				}
				if (this.quest[difficultyId][i].flag == "new")
				{
					return false;
				}
			}
		}
		if (this.free_quest != null && this.free_quest.Count > 0)
		{
			if (!this.free_quest.ContainsKey(difficultyId))
			{
				return false;
			}
			for (int j = 0; j < this.free_quest[difficultyId].Count; j++)
			{
				if (this.free_quest[difficultyId][j].flag.IsNullOrNullStringOrEmpty())
				{
					return false;
				}
				if (this.free_quest[difficultyId][j].flag == "new")
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Looks only for the quest whose chapter_id and quest_id match SVO.battle_quest, and returns
	/// true when that quest is CLEARED in either dictionary.
	/// </summary>
	public bool IsClearedEvenOne()
	{
		if (this.quest != null && this.quest.Count > 0)
		{
			foreach (int key in this.quest.Keys)
			{
				List<QuestVO> quests = this.quest[key];
				for (int i = 0; i < quests.Count; i++)
				{
					if (quests[i].chapter_id == SVO.battle_quest.chapter_id && quests[i].quest_id == SVO.battle_quest.quest_id && quests[i].m_QuestClearType == QuestClearType.CLEARED)
					{
						return true;
					}
				}
			}
		}
		if (this.free_quest != null && this.free_quest.Count > 0)
		{
			foreach (int key in this.free_quest.Keys)
			{
				List<QuestVO> quests = this.free_quest[key];
				for (int j = 0; j < quests.Count; j++)
				{
					if (quests[j].chapter_id == SVO.battle_quest.chapter_id && quests[j].quest_id == SVO.battle_quest.quest_id && quests[j].m_QuestClearType == QuestClearType.CLEARED)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// "N" chapters, and chapters with either bound at 0, always count as in time. Otherwise both
	/// unix times are converted to local time, and the time from GetNowDateTimeForSv must be
	/// strictly after from_time and strictly before to_time. The current time is read separately
	/// for each of the two comparisons.
	/// </summary>
	public bool IsInHeldTime()
	{
		if (this.chapter_type == "N")
		{
			return true;
		}
		if (this.from_time == 0L || this.to_time == 0L)
		{
			return true;
		}
		DateTime fromTime = TimeUtil.UnixTimeToDateTime(this.from_time).ToLocalTime();
		DateTime toTime = TimeUtil.UnixTimeToDateTime(this.to_time).ToLocalTime();
		return (TimeUtil.GetNowDateTimeForSv() - fromTime).TotalSeconds > 0.0 && (toTime - TimeUtil.GetNowDateTimeForSv()).TotalSeconds > 0.0;
	}

	/// <summary>
	/// With no free quests, logs an error naming the chapter id, event id and event type and
	/// returns an empty string. Otherwise it takes the consume item of the first quest under that
	/// difficulty, so the key must exist and its list must hold at least one quest.
	/// </summary>
	public string GetFreeQuestConsumeItemId(int difficulty)
	{
		if (this.free_quest == null || this.free_quest.Count <= 0)
		{
			new BaseDebug().LogErrorFormat("freeクエストが存在しない chapterId:{0}, eventId:{1}, eventType:{2}", new object[]
			{
				this.chapter_id,
				this.event_id,
				this.event_type
			});
			return string.Empty;
		}
		return this.free_quest[difficulty][0].GetConsumeItemId();
	}
}
