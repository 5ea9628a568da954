/*
 * Holds one character's stories in four lists and answers unread questions about them. A story
 * counts as new only when it is both open and unread. Counting looks at the single list chosen by
 * type, while marking a story read searches every list.
 */
using System.Collections.Generic;

/// <summary>
/// キャラ1人のストーリー一覧(種類別)。
/// </summary>
public class CharaStoryListVO
{
	/// <summary>
	/// 表示する一覧の種類
	/// </summary>
	public enum STORY_TYPE
	{
		MAIN = 0,
		SUB,
		COSTUME,
	}

	public List<CharaStoryVO> main = new List<CharaStoryVO>();
	public List<CharaStoryVO> sub = new List<CharaStoryVO>();
	public List<CharaStoryVO> costume = new List<CharaStoryVO>();
	public List<CharaStoryVO> awake = new List<CharaStoryVO>();

	/// <summary>
	/// 開放済みで未読の話があるか
	/// </summary>
	public bool IsExistNewStory(STORY_TYPE a_type)
	{
		return GetUnreadStoryCntByDisplayMode(a_type) > 0;
	}

	/// <summary>
	/// 開放済みで未読の話の数
	/// </summary>
	public int GetUnreadStoryCntByDisplayMode(STORY_TYPE a_type)
	{
		// FindAll builds a new list only to count it, so an empty list gives 0 and IsExistNewStory
		// gives false.
		return GetList(a_type).FindAll(x => x.open && !x.read).Count;
	}

	/// <summary>
	/// シナリオIDの話を全種類から探して既読にする
	/// </summary>
	public void UpdateReadFlag(string a_scenario_id)
	{
		// Every list is scanned and every match is marked, so a scenario ID that appears in
		// several lists is marked read in all of them.
		foreach (List<CharaStoryVO> list in new List<CharaStoryVO>[] { main, sub, costume, awake })
		{
			foreach (CharaStoryVO story in list)
			{
				if (story.scenario_id == a_scenario_id)
				{
					story.read = true;
				}
			}
		}
	}

	private List<CharaStoryVO> GetList(STORY_TYPE a_type)
	{
		switch (a_type)
		{
			case STORY_TYPE.SUB: return sub;
			case STORY_TYPE.COSTUME: return costume;
			// Any other value returns main, and the awake list is never returned here.
			default: return main;
		}
	}
}
