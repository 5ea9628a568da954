using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class ActPointRecoverTests
	{
		/// <summary>
		/// The act point recovery, loaded beside the screen below as the quest page loads it, lists the player's key items; the
		/// one tapped and confirmed is used (the post names it; refused by the server, the list is back), the result's close
		/// unloads the recovery.
		/// </summary>
		[Fact]
		public void AKeyItemChosenAndConfirmedIsUsed()
		{
			string data = ScreenRun.Start();
			try
			{
				ItemBoxTests.KeyItems(data);
				ScreenRun.KeepLog();
				bool loaded = false;
				SA.m_SQManager.LoadAsyncAdditive(SQManager.SQ.ACT_POINT_RECOVER, () => loaded = true);
				ScreenRun.RunUntil(() => SQ_ActPointRecoverCtrl.Instance?.m_Mode == SQ_ActPointRecoverCtrl.MODE.ACT_ITEM_LIST_LOOP, (ItemBoxProxy.m_List, ItemBoxTests.Items));
				string error = ScreenRun.Errors();
				SQ_ActPointRecoverCtrl recover = SQ_ActPointRecoverCtrl.Instance;
				Assert.True(loaded && recover?.m_Mode == SQ_ActPointRecoverCtrl.MODE.ACT_ITEM_LIST_LOOP, "mode " + recover?.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
				ButtonCtrl[] items = Object.FindObjectOfType<ActPointRecoverDialogCtrl>().GetComponentsInChildren<ButtonCtrl>().Where(b => b.transform.parent.name == "m_ListParent").ToArray();
				Assert.Equal(2, items.Length);

				// The second item, confirmed (the confirm dialog's yes) but refused by the server (the act points full): the error
				// dialog (of the app's own texts, read as SQ_Intro reads them) goes back to the list, the item kept. Then it is
				// used, and the result's close unloads the recovery.
				ExcelMasterUtil.mfLoadInternalAll();
				ScreenRun.KeepLog();
				Use(items[1], "errors.questkey.full");
				ScreenRun.RunUntil(() => recover.m_Mode == SQ_ActPointRecoverCtrl.MODE.ERROR_DIALOG);
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => recover.m_Mode == SQ_ActPointRecoverCtrl.MODE.ACT_ITEM_LIST_LOOP);
				Assert.Equal((SQ_ActPointRecoverCtrl.MODE.ACT_ITEM_LIST_LOOP, 1), (recover.m_Mode, SVO.item_list.GetItemVoFromId("i02").cnt));
				Use(items[1], """{"quest_key":{"curr":60,"max":50},"item_got":[{"item_id":"i02","cnt_after":0}]}""");
				ScreenRun.RunUntil(() => recover.m_Mode == SQ_ActPointRecoverCtrl.MODE.ACT_ITEM_USE_RESULT_LOOP);
				Assert.Equal(0, SVO.item_list.GetItemVoFromId("i02").cnt);
				Assert.True(ScreenRun.DialogButton());
				ScreenRun.RunUntil(() => SQ_ActPointRecoverCtrl.Instance == null);
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Null(SQ_ActPointRecoverCtrl.Instance);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Taps the item in the list and the confirm dialog's yes; the post (the item i02) is answered with
		/// <paramref name="answer"/>.
		/// </summary>
		static void Use(ButtonCtrl item, string answer)
		{
			Assert.True(StandInInput.Tap(item.gameObject));
			Assert.True(ScreenRun.DialogButton(yes: true));
			ScreenRun.RunUntil(() => ItemBoxProxy.m_QuestKeyRecovery.m_call);
			Assert.Equal((true, "i02"), (ItemBoxProxy.m_QuestKeyRecovery.m_call, (string)ItemBoxProxy.m_QuestKeyRecovery.m_APIProxy.m_param["item_id"]));
			ServerAnswer.Send(ItemBoxProxy.m_QuestKeyRecovery, answer);
		}
	}
}
