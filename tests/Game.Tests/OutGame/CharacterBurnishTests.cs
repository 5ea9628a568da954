using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class CharacterBurnishTests
	{
		[Fact]
		public void TheBurnishAnswerReplacesTheViewedCharaAndItsEntryInTheList()
		{
			ServerAnswer.Setup();
			ServerAnswer.Master("chara_mast_VOs", "[]", chara_mast_Proxy.mfLoadAsync, chara_mast_Proxy.mfIsLoadFinish);
			SVO.on_view_chara = new CharaVO { chara_id = "c00190", chara_group_id = "g019", trust_level = 1 };
			SVO.chara_list.chara.Add(SVO.on_view_chara);

			CharaProxy.Burnish();
			ServerAnswer.Send(CharaProxy.m_Burnish, """
				{"chara":{"chara_id":"c00190","chara_group_id":"g019","status":"normal","trust_level":2,"user_trust_state":1}}
				""");

			Assert.Equal(2, SVO.on_view_chara.trust_level);
			Assert.Equal(1, SVO.on_view_chara.user_trust_state);
			Assert.Same(SVO.on_view_chara, Assert.Single(SVO.chara_list.chara));
		}
	}
}
