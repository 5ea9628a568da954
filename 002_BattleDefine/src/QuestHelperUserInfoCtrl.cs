/*
 * Fills a friend's profile panel from SVO.friend_data. Elapsed time since last play is formatted
 * for the last-login text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class QuestHelperUserInfoCtrl : MonoBehaviour 
{
    [SerializeField]
    private Text m_UserName;
    [SerializeField]
    private Text m_BaseName;
    [SerializeField]
    private Text m_UserID;
    [SerializeField]
    private Text m_PlayerLv;
    [SerializeField]
    private Text m_HasChara;
    [SerializeField]
    private Text m_HasEquip;
    [SerializeField]
    private Text m_FollowNum;
    [SerializeField]
    private Text m_FollowerNum;
    [SerializeField]
    private Text m_LastLogin;
    [SerializeField]
    private Text m_Profile;
    [SerializeField]
    private Text m_QuestClearNum;
    [SerializeField]
    private Text m_EventClearNum;

    public void Init()
    {
        // Concatenating with string.Empty turns numbers into text and turns a null value into an
        // empty string.
        m_UserName.text = string.Empty + SVO.friend_data.user_name;
        m_BaseName.text = string.Empty + SVO.friend_data.user_base;
        m_UserID.text = string.Empty + SVO.friend_data.user_id;
        m_PlayerLv.text = string.Empty + SVO.friend_data.rank;
        m_HasChara.text = string.Empty + SVO.friend_data.curr_chara_cnt;
        m_HasEquip.text = string.Empty + SVO.friend_data.curr_accessory_cnt;
        m_FollowNum.text = string.Empty + SVO.friend_data.curr_follow_cnt;
        m_FollowerNum.text = string.Empty + SVO.friend_data.curr_follower_cnt;
        m_Profile.text = string.Empty + SVO.friend_data.user_profile;

        //ダミー
        m_QuestClearNum.text = string.Empty + UnityEngine.Random.Range(1, 9999);
        m_EventClearNum.text = string.Empty + UnityEngine.Random.Range(1, 9999);

        // The Unix time is converted to local time and subtracted from
        // TimeUtil.GetNowDateTimeForSv() to get the elapsed TimeSpan, which GetLoginTimeString
        // turns into text.
        var lastLoginTime = TimeUtil.UnixTimeToDateTime(SVO.friend_data.last_play_time).ToLocalTime();
        var timePassed = TimeUtil.GetNowDateTimeForSv() - lastLoginTime;
        m_LastLogin.text = TimeUtil.GetLoginTimeString(timePassed);
    }



}
