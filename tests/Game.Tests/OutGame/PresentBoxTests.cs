using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class PresentBoxTests
	{
		[Fact]
		public void APageOfPresentsIsListedAndAReceiveNamesWhatSucceeded()
		{
			string data = ScreenRun.Start();
			ScreenRun.Player(data);
			CharaProxy.List();
			ServerAnswer.Send(CharaProxy.m_List, ScreenRun.Charas);

			// Leaving my page for the present box: the loading view covers the change.
			ScreenRun.Open(SQManager.SQ.PRESENT_BOX);
			ScreenRun.RunUntil(() => Object.FindObjectOfType<SQ_PresentBoxCtrl>()?.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP,
				(PresentBoxProxy.m_GetPresentList, """
					{"total_count":12,"present":[
					{"present_id":501,"message":"login","receive_time":1700000000,"present":[{"reward_type":"gold_coin","cnt":100}]},
					{"present_id":502,"message":"event","receive_time":1700000100,"present":[{"reward_type":"silver_coin","cnt":5}]}]}
					"""));
			string error = ScreenRun.Errors();

			SQ_PresentBoxCtrl box = Object.FindObjectOfType<SQ_PresentBoxCtrl>();
			Assert.True(box?.m_Mode == SQ_PresentBoxCtrl.MODE.INPUT_WAIT_LOOP, "mode " + box?.m_Mode + "; errors:\n" + error);
			Assert.True(error.Length == 0, error);
			PresentBoxUICtrl ui = Object.FindObjectOfType<PresentBoxUICtrl>();
			Assert.Equal(new long[] { 501, 502 }, ui.presentList.presents.ConvertAll(p => p.present_id));
			// a coin's title is its name in the text master (Setup's names the gold coin "Gold")
			Assert.Equal("Gold", ui.presentList.presents[0].present[0].m_RewardTitle);
			Assert.Equal(12, ui.presentList.total_count);
			Assert.Equal(12, SVO.user_data.present_cnt);

			// Receive all: the server names what it gave.
			ScreenRun.KeepLog();
			StandInInput.Tap(ui.receiveAllButton.gameObject);
			ScreenRun.RunUntil(() => ui.success_present_id != null, (PresentBoxProxy.m_ReceivePresent, """
				{"success_present_id":[501],"fail_present_id":[502],"present":[{"reward_type":"gold_coin","cnt":100}],
				"accessory_got":[],"chara_got":[],"item_got":[],"chara_story_open":[]}
				"""));
			error = ScreenRun.Errors();

			Assert.True(error.Length == 0, error);
			Assert.Equal(new long[] { 501 }, ui.success_present_id);
			Assert.Equal(new long[] { 502 }, ui.fail_present_id);
			ScreenRun.Finish(data);
		}
	}
}
