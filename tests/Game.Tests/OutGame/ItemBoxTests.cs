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

		/// <summary>The item box opened, its list answered as given; it waits for input.</summary>
		static SQ_ItemBoxCtrl OpenBox(string list)
		{
			ScreenRun.Open(SQManager.SQ.ITEM_BOX);
			SQ_ItemBoxCtrl box = null;
			ScreenRun.RunUntil(() => (box = Object.FindObjectOfType<SQ_ItemBoxCtrl>())?.m_Mode == SQ_ItemBoxCtrl.MODE.INPUT_WAIT_LOOP, (ItemBoxProxy.m_List, list));
			return box;
		}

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
				SQ_ItemBoxCtrl box = OpenBox(Items);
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
		/// The material tab lists the two materials (not the key item); a material's dialog lists its drop locations (DropList
		/// posted with its id): a quest and a request.
		/// </summary>
		[Fact]
		public void TheMaterialTabListsItsItemsAndAMaterialsDropLocations()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, consts: """{"id":"ITEM_TYPE_QUEST_KEY","param":"quest_key"},{"id":"ITEM_TYPE_MATERIAL","param":"mat"}""", items: """
					[{"item_id":"i01","rarity":2,"item_type":"quest_key","icon_type":"item","name":"Key","description":"","display_flg":1,"no":1},
					 {"item_id":"m01","rarity":2,"item_type":"mat","icon_type":"item","name":"Ore","description":"","display_flg":1,"no":2},
					 {"item_id":"m02","rarity":3,"item_type":"mat","icon_type":"item","name":"Gem","description":"","display_flg":1,"no":3}]
					""");
				// The places a drop location names: a chapter's quest and a request.
				ServerAnswer.Master("battle_chapter_mast_VOs", """[{"chapter_id":"ch1","chapter_no":"1","chapter_name":"Dawn"}]""", battle_chapter_mast_Proxy.mfLoadAsync, battle_chapter_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("battle_quest_mast_VOs", """[{"chapter_id":"ch1","quest_id":"q1","quest_name":"Gate"}]""", battle_quest_mast_Proxy.mfLoadAsync, battle_quest_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("event_control_mast_VOs", "[]", event_control_mast_Proxy.mfLoadAsync, event_control_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("request_type_mast_VOs", """[{"request_type_id":"rt01","request_type_name":"Forest"}]""", request_type_mast_Proxy.mfLoadAsync, request_type_mast_Proxy.mfIsLoadFinish);
				ServerAnswer.Master("request_mast_VOs", """[{"request_type_id":"rt01","request_id":"r1","request_name":"Herbs"}]""", request_mast_Proxy.mfLoadAsync, request_mast_Proxy.mfIsLoadFinish);
				SQ_ItemBoxCtrl box = OpenBox("""
					{"item":[{"item_id":"i01","item_type":"quest_key","cnt":3},{"item_id":"m01","item_type":"mat","cnt":5},{"item_id":"m02","item_type":"mat","cnt":2}]}
					""");
				Assert.True(ScreenRun.Tap("m_MaterialButton"));
				ScreenRun.RunUntil(() => box.m_Mode == SQ_ItemBoxCtrl.MODE.INPUT_WAIT_LOOP);
				cItemBoxIconCtrl[] icons = Object.FindObjectsOfType(typeof(cItemBoxIconCtrl)).Cast<cItemBoxIconCtrl>().Where(i => i.ItemVO != null && i.gameObject.activeInHierarchy).ToArray();
				Assert.Equal(new[] { "m01", "m02" }, icons.Select(i => i.ItemID).OrderBy(id => id));

				Assert.True(ScreenRun.Tap(icons.First(i => i.ItemID == "m02"), "m_ButtonCtrl"));
				ScreenRun.RunUntil(Object.FindObjectOfType<ItemBoxDialog>().IsOpen);
				Assert.True(ScreenRun.Tap("m_RightButton"));
				ScreenRun.RunUntil(() => DropProxy.m_DropLocation.m_call);
				Assert.Equal("m02", (string)DropProxy.m_DropLocation.m_APIProxy.m_param["drop_id"]);
				ServerAnswer.Send(DropProxy.m_DropLocation, """
					{"quest":[{"chapter_id":"ch1","quest_id":"q1","dificality":1,"rarity":2}],"request":[{"request_type_id":"rt01","request_id":"r1"}]}
					""");
				DropLocationListDialog locations = Object.FindObjectOfType<DropLocationListDialog>();
				ScreenRun.RunUntil(() => box.m_Mode == SQ_ItemBoxCtrl.MODE.INPUT_WAIT_LOOP && locations.IsOpen());
				string error = ScreenRun.Errors();
				Assert.True(locations.IsOpen(), "mode " + box.m_Mode + "; errors:\n" + error);
				Assert.True(error.Length == 0, error);
				Assert.Equal(new[] { "Dawn", "Herbs" }, locations.GetComponentsInChildren<DropLocationListContentCtrl>()
					.Select(row => row.GetComponentsInChildren<Text>().First(t => t.name == "m_TitleText").text));
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// A finger that scrolls the item box from an item's icon and lifts opens nothing, however long the list rests after;
		/// a tap on the icon then opens its dialog.
		/// </summary>
		[Fact]
		public void AScrollFromAnItemsIconOpensNoDialog()
		{
			string data = ScreenRun.Start();
			try
			{
				KeyItems(data);
				SQ_ItemBoxCtrl box = OpenBox(Items);
				cItemBoxIconCtrl icon = Object.FindObjectsOfType(typeof(cItemBoxIconCtrl)).Cast<cItemBoxIconCtrl>().First(i => i.ItemID == "i01");
				ItemBoxDialog dialog = Object.FindObjectOfType<ItemBoxDialog>();

				UnityEngine.StandIn.Engine.RunFrame();
				UnityEngine.EventSystems.StandInInput.Drag(icon.GetComponentsInChildren<Transform>().First(t => t.name == "m_ButtonCtrl").gameObject, new Vector2(0f, 40f));
				UnityEngine.EventSystems.StandInInput.Release();
				UnityEngine.StandIn.Engine.RunFrames(60);
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.True(dialog.IsClose());
				Assert.Equal(SQ_ItemBoxCtrl.MODE.INPUT_WAIT_LOOP, box.m_Mode);

				Assert.True(ScreenRun.Tap(icon, "m_ButtonCtrl"));
				ScreenRun.RunUntil(dialog.IsOpen);
				Assert.True(dialog.IsOpen());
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
