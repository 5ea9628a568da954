/*
 * Holds sprites and colors assigned in the inspector and exposes them through read-only
 * properties. The mission row indexes DailyMissionIconSprites and AchievementIconSprites by the
 * mission or achievement type value.
 */
using System.Collections.Generic;
using UnityEngine;

public class cDailyMissionResourceManager : MonoBehaviour
{
	/// <summary>
	/// These properties return the serialized lists and arrays themselves, so changes made through
	/// them affect all readers.
	/// </summary>
	public List<Sprite> DailyMissionIconSprites { get { return m_DailyMissionIconSprites; } }
	public List<Sprite> AchievementIconSprites { get { return m_AchievementIconSprites; } }
	public Color[] TextHexColor { get { return m_TextHexColor; } }

	public Sprite[] TabDailyMissionImageArray { get { return m_TabDailyMissionImageArray; } }
	public Sprite[] TabAchievementImageArray { get { return m_TabAchievementImageArray; } }
	public Sprite[] TabEventMissionImageArray { get { return m_TabEventMissionImageArray; } }

	[SerializeField] private Sprite[] m_TabDailyMissionImageArray = null;
	[SerializeField] private Sprite[] m_TabAchievementImageArray = null;
	[SerializeField] private Sprite[] m_TabEventMissionImageArray = null;
	[SerializeField] private List<Sprite> m_DailyMissionIconSprites = new List<Sprite>();
	[SerializeField] private List<Sprite> m_AchievementIconSprites = new List<Sprite>();
	[SerializeField] private Color[] m_TextHexColor = new Color[2];
}
