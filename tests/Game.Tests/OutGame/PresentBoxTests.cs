using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class PresentBoxTests
	{
		[Fact]
		public void APageOfPresentsIsListedAndAReceiveNamesWhatSucceeded()
		{
			ServerAnswer.Setup();
			// a reward's title is read from the item master, loaded by then
			ServerAnswer.Master("item_mast_VOs", """[{"item_id":"i01","name":"Key"}]""", item_mast_Proxy.mfLoadAsync, item_mast_Proxy.mfIsLoadFinish);
			PresentListVO page = new PresentListVO();
			PresentBoxProxy.GetPresentList_Call(page, 1, 0);
			ServerAnswer.Send(PresentBoxProxy.m_GetPresentList, """
				{"total_count":12,"present":[
				{"present_id":501,"message":"login","receive_time":1700000000,"present":[{"reward_type":"gold_coin","cnt":100}]},
				{"present_id":502,"message":"event","receive_time":1700000100}]}
				""");

			Assert.Equal(new long[] { 501, 502 }, page.presents.ConvertAll(p => p.present_id));
			Assert.Equal(12, page.total_count);
			Assert.Equal(12, SVO.user_data.present_cnt);

			PresentBoxUICtrl ui = new GameObject("PresentBoxUI", typeof(RectTransform)).AddComponent<PresentBoxUICtrl>();
			PresentBoxProxy.ReceivePresent_Call(new List<long> { 501, 502 }, ui);
			ServerAnswer.Send(PresentBoxProxy.m_ReceivePresent, """
				{"success_present_id":[501],"fail_present_id":[502],"present":[{"reward_type":"gold_coin","cnt":100}],
				"accessory_got":[],"chara_got":[],"item_got":[],"chara_story_open":[]}
				""");

			Assert.Equal(new long[] { 501 }, ui.success_present_id);
			Assert.Equal(new long[] { 502 }, ui.fail_present_id);
			Object.Destroy(ui.gameObject);
		}
	}
}
