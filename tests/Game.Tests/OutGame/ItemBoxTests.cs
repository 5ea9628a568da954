using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class ItemBoxTests
	{
		/// <summary>The item list answer: two key items (quest keys), three of i01 and one of i02.</summary>
		internal const string Items = """
			{"item":[{"item_id":"i01","item_type":"quest_key","param":10,"cnt":3},{"item_id":"i02","item_type":"quest_key","param":50,"cnt":1}]}
			""";

		/// <summary>
		/// The player with the key items' masters and the constant that names the items' type.
		/// </summary>
		internal static void KeyItems(string data)
		{
			ScreenRun.Player(data, items: """
				[{"item_id":"i01","rarity":2,"item_type":"quest_key","icon_type":"item","name":"Key","description":"","display_flg":1,"no":1},
				 {"item_id":"i02","rarity":3,"item_type":"quest_key","icon_type":"item","name":"Big key","description":"","display_flg":1,"no":2}]
				""", consts: """{"id":"ITEM_TYPE_QUEST_KEY","param":"quest_key"}""");
		}

		/// <summary>
		/// The item box opened from the menu lists the player's items; an item's icon opens its dialog, whose recover button
		/// uses one: the post names it and one, and the item's count is the server's (or kept, when the server refuses).
		/// </summary>
		[Fact]
		public void AKeyItemIsUsedFromTheItemBox()
		{
			string data = ScreenRun.Start();
			try
			{
				KeyItems(data);
				ScreenRun.Open(SQManager.SQ.ITEM_BOX);
				SQ_ItemBoxCtrl box = null;
				ScreenRun.RunUntil(() => (box = Object.FindObjectOfType<SQ_ItemBoxCtrl>())?.m_Mode == SQ_ItemBoxCtrl.MODE.INPUT_WAIT_LOOP, (ItemBoxProxy.m_List, Items));
				string error = ScreenRun.Errors();
				Assert.True(box?.m_Mode == SQ_ItemBoxCtrl.MODE.INPUT_WAIT_LOOP, "mode " + box?.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
				cItemBoxIconCtrl[] icons = Object.FindObjectsOfType(typeof(cItemBoxIconCtrl)).Cast<cItemBoxIconCtrl>().Where(i => i.ItemVO != null).ToArray();
				Assert.Equal(new[] { "i01", "i02" }, icons.Select(i => i.ItemID).OrderBy(id => id));

				// Refused by the server (the act points full), the item's dialog closes and the refusal's text is shown, the count
				// kept; then the item is used.
				ServerAnswer.InternalMaster(data, "app_error_text_mast_VOs", """[{"id":"errors.questkey.full","discrimination_code":"Q1","text_ja":"Full"}]""");
				ExcelMasterUtil.mfLoadInternalAll();
				ScreenRun.KeepLog();
				Use(icons, "errors.questkey.full");
				Assert.True(ScreenRun.DialogButton());
				Assert.Contains(SA.m_CommonDialogCtrl.GetComponentsInChildren<Text>(), t => t.text == "Full");
				Assert.Equal(3, SVO.item_list.GetItemVoFromId("i01").cnt);
				Use(icons, """{"quest_key":{"curr":40,"max":50},"item_got":[{"item_id":"i01","cnt_after":2}]}""");
				ScreenRun.RunUntil(() => box.m_Mode == SQ_ItemBoxCtrl.MODE.INPUT_WAIT_LOOP);
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal(2, SVO.item_list.GetItemVoFromId("i01").cnt);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// Taps i01's icon and, once its dialog is open, its recover button; the post (i01, one) is answered with
		/// <paramref name="answer"/>.
		/// </summary>
		static void Use(cItemBoxIconCtrl[] icons, string answer)
		{
			Assert.True(ScreenRun.Tap(icons.First(i => i.ItemID == "i01"), "m_ButtonCtrl"));
			ItemBoxDialog dialog = Object.FindObjectOfType<ItemBoxDialog>();
			ScreenRun.RunUntil(dialog.IsOpen);
			Assert.True(dialog.IsOpen() && ScreenRun.Tap("m_RightButton"));
			ScreenRun.RunUntil(() => ItemBoxProxy.m_QuestKeyRecovery.m_call);
			Dictionary<string, object> posted = ItemBoxProxy.m_QuestKeyRecovery.m_APIProxy.m_param;
			Assert.Equal((true, "i01", 1), (ItemBoxProxy.m_QuestKeyRecovery.m_call, (string)posted["item_id"], (int)posted["num"]));
			ServerAnswer.Send(ItemBoxProxy.m_QuestKeyRecovery, answer);
		}
	}
}
