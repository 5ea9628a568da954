/*
 * Serializable record of one cleared quest's chapter, quest, clear time and max combo.
 */
using UnityEngine;

[System.Serializable]
public class QuestResultRecordVO
{
    public string chapter_id;
    public string quest_id;

    public long clear_time;

    public int max_combo;
}
