using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class PartyTests
	{
		[Fact]
		public void ThePartyScreenShowsTheDefaultPartyAndItsChangeMovesTheLeaderAndTheBusyFlags()
		{
			string data = ScreenRun.Start();
			ScreenRun.Player(data);

			ScreenRun.Open(SQManager.SQ.PARTY);
			SQ_PartyCtrl party = null;
			ScreenRun.RunUntil(() => (party = Object.FindObjectOfType<SQ_PartyCtrl>()) != null && !party.m_ClickLock,
				(CharaProxy.m_List, ScreenRun.Charas),
				(PartyProxy.m_List, """{"default_party_no":1,"last_use_party_no":1,"party":[{"party_no":1,"leader_chara_id":"c00001","leader_chara_group_id":"g001"}]}"""));
			string error = ScreenRun.Errors();

			// Its input loop: the three slots made, the leader's showing Kiyo.
			Assert.True(party != null && !party.m_ClickLock, "no input loop; errors:\n" + error);
			Assert.True(error.Length == 0, error);
			PartyCharaOneCtrl leader = Object.FindObjectsOfType(typeof(PartyCharaOneCtrl)).Cast<PartyCharaOneCtrl>().Single(one => one.m_IsLeader);
			Assert.Equal("c00001", leader.m_CharaVO.chara_id);

			// The save of a change (the list's own rows are not made here): Jin leads, and the busy flags follow.
			PartyProxy.SetParty(new PartyVO { party_no = 1, leader_chara_id = "c00011" });
			ServerAnswer.Send(PartyProxy.m_SetParty, "{}");
			Assert.Same(SVO.chara_list.chara[1], SVO.party_list.party[0].leader_chara);
			Assert.False(SVO.chara_list.chara[0].is_busy);
			Assert.True(SVO.chara_list.chara[1].is_busy);
			ScreenRun.Finish(data);
		}
	}
}
