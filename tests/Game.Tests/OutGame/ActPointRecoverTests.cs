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
		/// one tapped and confirmed is used (the post names it), the result's close unloads the recovery.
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

				// The second item; the confirm dialog's right button (yes) uses it.
				ScreenRun.KeepLog();
				Assert.True(StandInInput.Tap(items[1].gameObject));
				ScreenRun.RunUntil(() => ItemBoxProxy.m_QuestKeyRecovery.m_call || DialogButtons().Length > 1 && StandInInput.Tap(DialogButtons().Last()) && false);
				Assert.Equal("i02", ItemBoxProxy.m_QuestKeyRecovery.m_APIProxy.m_param["item_id"]);
				ScreenRun.RunUntil(() => recover.m_Mode == SQ_ActPointRecoverCtrl.MODE.ACT_ITEM_USE_RESULT_LOOP,
					(ItemBoxProxy.m_QuestKeyRecovery, """{"quest_key":{"curr":60,"max":50},"item_got":[{"item_id":"i02","cnt_after":0}]}"""));
				Assert.Equal(0, SVO.item_list.GetItemVoFromId("i02").cnt);
				ScreenRun.RunUntil(() => SQ_ActPointRecoverCtrl.Instance == null || StandInInput.Tap(DialogButtons().Last()) && false);
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Null(SQ_ActPointRecoverCtrl.Instance);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>The common dialog's shown buttons, left to right.</summary>
		static GameObject[] DialogButtons() =>
			SA.m_CommonDialogCtrl.GetComponentsInChildren<ButtonCtrl>().Where(b => b.name == "button").Select(b => b.gameObject).ToArray();
	}
}
