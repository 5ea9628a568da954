using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class PartyTests
	{
		[Fact]
		public void APartyChangeMovesTheLeaderAndTheBusyFlags()
		{
			ServerAnswer.Setup();
			SVO.chara_list.chara.Add(new CharaVO { chara_id = "c00001" });
			SVO.chara_list.chara.Add(new CharaVO { chara_id = "c00019" });
			SVO.party_list.party.Add(new PartyVO { party_no = 1, leader_chara_id = "c00001" });
			SVO.party_list.SetReference();

			PartyVO changed = new PartyVO { party_no = 1, leader_chara_id = "c00019" };
			PartyProxy.SetParty(changed);
			ServerAnswer.Send(PartyProxy.m_SetParty, "{}");

			Assert.Same(SVO.chara_list.chara[1], SVO.party_list.party[0].leader_chara);
			Assert.False(SVO.chara_list.chara[0].is_busy);
			Assert.True(SVO.chara_list.chara[1].is_busy);
		}
	}
}
