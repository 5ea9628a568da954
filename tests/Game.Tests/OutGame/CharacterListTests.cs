using UnityEngine;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class CharacterListTests
	{
		/// <summary>
		/// SQ_CharacterList opened through the start lists the player's charas by level; its order switch reverses them, the
		/// sort dialog's SR button takes Jin out (kept for the next visit), and a tap on a row opens SQ_CharacterInfo on it.
		/// </summary>
		[Fact]
		public void TheCharacterListSortsFiltersAndOpensTheTappedChara()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				SQ_CharacterListCtrl list = Open();
				string error = ScreenRun.Errors();
				Assert.True(list.m_ClickLock == false, "no input loop (" + list.CurrentMode + "); errors:\n" + error);
				Assert.True(error.Length == 0, error);
				Assert.Equal(new[] { "c00011", "c00021", "c00001" }, ScreenRun.ListRows());

				ScreenRun.KeepLog();
				Assert.True(ScreenRun.Tap("m_DescendingSwitchButton"));
				Assert.Equal(new[] { "c00001", "c00021", "c00011" }, ScreenRun.ListRows());

				// The sort dialog: SR off, decided.
				Assert.True(ScreenRun.Tap("m_SortButton"));
				ScreenRun.RunUntil(() => list.CurrentMode == SQ_CharacterListCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.True(ScreenRun.Tap("m_RarityButton"));
				Assert.True(ScreenRun.Tap("m_DecisionButton"));
				ScreenRun.RunUntil(() => list.CurrentMode == SQ_CharacterListCtrl.MODE.INPUT_WAIT_LOOP);
				Assert.Equal(new[] { "c00001", "c00021" }, ScreenRun.ListRows());

				// Rei's row opens her info.
				Assert.True(ScreenRun.TapListRow("c00021"));
				SQ_CharacterInfoCtrl info = null;
				ScreenRun.RunUntil(() => (info = Object.FindObjectOfType<SQ_CharacterInfoCtrl>()) != null && info.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP,
					(ItemBoxProxy.m_List, """{"item":[]}"""), (CharaProxy.m_Visit, """{"chara":{"chara_id":"c00021","chara_group_id":"g003","costume_id":"c00021","background_id":"bg001","level":20,"exp_table":[0,100]}}"""),
					(CharaProxy.m_List, ScreenRun.Charas));
				error = ScreenRun.Errors();
				Assert.True(info?.mode == CharacterInfo_Common.MODE.INPUT_WAIT_LOOP, "no info input loop (" + info?.mode + "); errors:\n" + error);
				Assert.True(error.Length == 0, error);
				Assert.Equal("c00021", SVO.on_view_chara.chara_id);

				// The next visit keeps the order and the filter.
				list = Open();
				error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal(new[] { "c00001", "c00021" }, ScreenRun.ListRows());
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		static SQ_CharacterListCtrl Open()
		{
			ScreenRun.Open(SQManager.SQ.CHARACTER_LIST);
			SQ_CharacterListCtrl list = null;
			ScreenRun.RunUntil(() => (list = Object.FindObjectOfType<SQ_CharacterListCtrl>()) != null && list.CurrentMode == SQ_CharacterListCtrl.MODE.INPUT_WAIT_LOOP,
				(CharaProxy.m_List, ScreenRun.Charas));
			return list;
		}
	}
}
