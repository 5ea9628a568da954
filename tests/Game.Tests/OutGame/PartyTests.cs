using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class PartyTests
	{
		/// <summary>
		/// SQ_Party opened through the start with Kiyo leading alone: a slot's tap opens the chara list, a row's tap posts
		/// the changed party (Jin leads, then Rei is the first sub), and the leader picked for an empty sub slot is refused.
		/// </summary>
		[Fact]
		public void ThePartyIsChangedThroughItsSlotsAndTheCharaList()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				ScreenRun.Open(SQManager.SQ.PARTY);
				SQ_PartyCtrl party = null;
				ScreenRun.RunUntil(() => (party = Object.FindObjectOfType<SQ_PartyCtrl>()) != null && !party.m_ClickLock,
					(CharaProxy.m_List, ScreenRun.Charas),
					(PartyProxy.m_List, """{"default_party_no":1,"last_use_party_no":1,"party":[{"party_no":1,"leader_chara_id":"c00001","leader_chara_group_id":"g001"}]}"""));
				string error = ScreenRun.Errors();
				Assert.True(party != null && !party.m_ClickLock, "no input loop; errors:\n" + error);
				Assert.True(error.Length == 0, error);

				// The leader's slot lists the others; Jin takes the lead.
				ScreenRun.KeepLog();
				Assert.Equal(new[] { "c00011", "c00021" }, Change(party, 0, "c00011"));
				Assert.Equal(new Dictionary<string, object> { ["party_no"] = 1, ["leader_chara_group_id"] = "g002", ["sub1_chara_group_id"] = "", ["sub2_chara_group_id"] = "", ["strength"] = 9999 },
					PartyProxy.m_SetParty.m_APIProxy.m_param);
				Assert.Equal("c00011", Slot(0).m_CharaVO.chara_id);
				Assert.True(SVO.chara_list.GetCharaVOByCharaId("c00011").is_busy);
				Assert.False(SVO.chara_list.GetCharaVOByCharaId("c00001").is_busy);

				// The first sub slot lists all three (the leader among them); Rei joins.
				Assert.Equal(new[] { "c00011", "c00021", "c00001" }, Change(party, 1, "c00021"));
				Assert.Equal(new Dictionary<string, object> { ["party_no"] = 1, ["leader_chara_group_id"] = "g002", ["sub1_chara_group_id"] = "g003", ["sub2_chara_group_id"] = "", ["strength"] = 9999 },
					PartyProxy.m_SetParty.m_APIProxy.m_param);
				Assert.Equal("c00021", Slot(1).m_CharaVO.chara_id);

				// The leader picked for the empty second sub slot: the refusal dialog, and nothing is posted.
				APIProxy posted = PartyProxy.m_SetParty.m_APIProxy;
				Change(party, 2, "c00011");
				error = ScreenRun.Errors();
				Assert.True(SA.m_CommonDialogCtrl.IsOpen(), "no refusal; errors:\n" + error);
				Assert.True(error.Length == 0, error);
				Assert.Same(posted, PartyProxy.m_SetParty.m_APIProxy);
				Assert.Equal("c00011", SVO.party_list.party[0].leader_chara_id);
				Assert.Null(SVO.party_list.party[0].sub2_chara);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// SQ_Party with Kiyo leading alone and her twin (c00002, of her origin) on the roster: the leader's slot lists the twin free,
		/// and she takes the lead; the empty first sub slot then lists Kiyo locked (her tap opens nothing and posts nothing), and
		/// Jin joins there.
		/// </summary>
		[Fact]
		public void ATwinOfAMemberIsLockedInTheListButMayTakeHerPlace()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, twin: true);
				ScreenRun.Open(SQManager.SQ.PARTY);
				SQ_PartyCtrl party = null;
				ScreenRun.RunUntil(() => (party = Object.FindObjectOfType<SQ_PartyCtrl>()) != null && !party.m_ClickLock,
					(CharaProxy.m_List, ScreenRun.Charas[..^2] + """,{"chara_id":"c00002","chara_group_id":"g004","costume_id":"c00002","background_id":"bg001","level":15,"max_level":50,"exp_table":[0,100]}]}"""),
					(PartyProxy.m_List, """{"default_party_no":1,"last_use_party_no":1,"party":[{"party_no":1,"leader_chara_id":"c00001","leader_chara_group_id":"g001"}]}"""));
				Assert.True(party != null && !party.m_ClickLock, "no input loop; errors:\n" + ScreenRun.Errors());
				ScreenRun.KeepLog();

				Assert.Contains("c00002", Change(party, 0, "c00002"));
				Assert.Equal("g004", PartyProxy.m_SetParty.m_APIProxy.m_param["leader_chara_group_id"]);

				// Kiyo, of the leader's origin, is listed for the sub slot but locked: her tap is refused without a word.
				APIProxy posted = PartyProxy.m_SetParty.m_APIProxy;
				Assert.True(ScreenRun.Tap(Slot(1), "m_ButtonChangeChara"));
				ScreenRun.RunUntil(() => !party.m_ClickLock);
				Assert.Contains("c00001", ScreenRun.ListRows());
				ScreenRun.TapListRow("c00001");
				Engine.RunFrames(10);
				Assert.True(SA.m_CommonDialogCtrl.IsClose() && !SA.m_CommonDialogCtrl.IsOpenRq(), "Kiyo's tap was taken");
				Assert.Same(posted, PartyProxy.m_SetParty.m_APIProxy);

				Assert.True(ScreenRun.TapListRow("c00011"));
				ScreenRun.RunUntil(() => !party.m_ClickLock, (PartyProxy.m_SetParty, "{}"));
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
				Assert.Equal(new Dictionary<string, object> { ["party_no"] = 1, ["leader_chara_group_id"] = "g004", ["sub1_chara_group_id"] = "g002", ["sub2_chara_group_id"] = "", ["strength"] = 9999 },
					PartyProxy.m_SetParty.m_APIProxy.m_param);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// SQ_Party with three parties (Kiyo, Jin and Rei leading): its right arrow goes through them and wraps to the first, its
		/// left arrow wraps back to the last; a slot flicked to the left shows the next party and, tapped then, lists the charas.
		/// </summary>
		[Fact]
		public void ThePartiesArePagedByTheArrowsAndAFlickedSlot()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data);
				ScreenRun.Open(SQManager.SQ.PARTY);
				SQ_PartyCtrl party = null;
				ScreenRun.RunUntil(() => (party = Object.FindObjectOfType<SQ_PartyCtrl>()) != null && !party.m_ClickLock,
					(CharaProxy.m_List, ScreenRun.Charas),
					(PartyProxy.m_List, """
						{"default_party_no":1,"last_use_party_no":1,"party":[{"party_no":1,"leader_chara_id":"c00001","leader_chara_group_id":"g001"},
						 {"party_no":2,"leader_chara_id":"c00011","leader_chara_group_id":"g002"},{"party_no":3,"leader_chara_id":"c00021","leader_chara_group_id":"g003"}]}
						"""));
				Assert.True(party != null && !party.m_ClickLock, "no input loop; errors:\n" + ScreenRun.Errors());
				ScreenRun.KeepLog();

				PartySetCtrl arrows = Object.FindObjectOfType<PartySetCtrl>();
				string[] leaders = new[] { "m_ArrowRight", "m_ArrowRight", "m_ArrowRight", "m_ArrowLeft" }.Select(arrow =>
				{
					Assert.True(ScreenRun.Tap(arrows, arrow));
					ScreenRun.RunUntil(() => !party.m_ClickLock);
					return Slot(0).m_CharaVO.chara_id;
				}).ToArray();
				Assert.Equal(new[] { "c00011", "c00021", "c00001", "c00021" }, leaders);

				// Rei's slot flicked to the left: Kiyo's party slides in, and the slot's tap opens the list.
				PartyCharaGroupCtrl group = Object.FindObjectOfType<PartyCharaGroupCtrl>();
				Engine.RunFrame();
				Assert.True(StandInInput.Drag(Slot(0).GetComponentsInChildren<ButtonCtrl>().First(b => b.name == "m_ButtonChangeChara").gameObject, new Vector2(-200, 0)));
				StandInInput.Release();
				ScreenRun.RunUntil(group.IsComplete);
				Assert.Equal(1, Slot(0).m_PartyVO.party_no);
				Assert.True(ScreenRun.Tap(Slot(0), "m_ButtonChangeChara"));
				ScreenRun.RunUntil(() => !party.m_ClickLock);
				Assert.Equal(new[] { "c00011", "c00021" }, ScreenRun.ListRows());
				string error = ScreenRun.Errors();
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// SQ_Party opened through the start with Kiyo leading alone, two skill accessories (a00002, a00003) in her slots 1 and 3
		/// and equipment in slot 2: her status shows her default accessory (a00001) and, in its skill place, the first of them.
		/// </summary>
		[Fact]
		public void TheLeadersStatusShowsHerFirstSkillAccessory()
		{
			string data = ScreenRun.Start();
			try
			{
				string growth = string.Join(",", "power critical buff_time revision hp attack defense tech speed luck buff_param buff_param2 buff_param3 chara_type_buff_param chara_type_buff_param2 chara_type_buff_param3"
					.Split(' ').Select(stat => $"\"{stat}_growth_id\":\"g\""));
				ScreenRun.Player(data, accessories: string.Join(",", new[] { ("a00002", "Slash", "skl"), ("a00003", "Thrust", "skl"), ("a00004", "Ring", "equ") }
					.Select(a => $$"""{"accessory_id":"{{a.Item1}}","accessory_name":"{{a.Item2}}","accessory_desc":"","accessory_type":"{{a.Item3}}","rarity":10,"battle_icon_id":"{{a.Item1}}",{{growth}}}""")));
				foreach (string id in new[] { "a00001", "a00002", "a00003", "a00004" })
					ServerAnswer.Bundle(data, "accessory/" + id, ("Assets/ExternalResources/accessory/" + id + "/icon/" + id + ".png", string.Empty));
				ScreenRun.Open(SQManager.SQ.PARTY);
				SQ_PartyCtrl party = null;
				ScreenRun.RunUntil(() => (party = Object.FindObjectOfType<SQ_PartyCtrl>()) != null && !party.m_ClickLock,
					(CharaProxy.m_List, """
						{"chara":[{"chara_id":"c00001","chara_group_id":"g001","costume_id":"c00001","background_id":"bg001","level":10,"max_level":50,"exp_table":[0,100],
						 "slot":[{"no":1,"type":"skl","accessory_id":"a00002","level":1},{"no":2,"type":"equ","accessory_id":"a00004","level":1},{"no":3,"type":"skl","accessory_id":"a00003","level":1}]}]}
						"""),
					(PartyProxy.m_List, """{"default_party_no":1,"last_use_party_no":1,"party":[{"party_no":1,"leader_chara_id":"c00001","leader_chara_group_id":"g001"}]}"""));
				CharaStatusAccessoryCtrl[] shown = Slot(0).GetComponentsInChildren<CharaStatusAccessoryCtrl>();
				ScreenRun.RunUntil(() => shown.All(accessory => accessory.IsLoadCompleted()));
				string error = ScreenRun.Errors();
				Assert.True(party != null && !party.m_ClickLock, "no input loop; errors:\n" + error);
				Assert.Equal(new[] { "a00001", "a00002" }, shown.SelectMany(accessory => accessory.GetComponentsInChildren<UnityEngine.UI.Image>())
					.Select(image => image.sprite?.name).Where(name => name != null && name.StartsWith("a0")).Order());
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		/// <summary>
		/// SQ_Party with Kiyo leading alone in a costume (her mini chara file c00001_s) after a screen before (a battle, a request)
		/// has loaded her default full mini chara (c00001): her slot shows the costume's light mini chara.
		/// </summary>
		[Fact]
		public void TheLeaderIsShownInHerCostumeAfterHerDefaultMiniCharaWasLoaded()
		{
			string data = ScreenRun.Start();
			try
			{
				ScreenRun.Player(data, kiyosMiniChara: "c00001_s");
				string assets = "Assets/ExternalResources/character/c00001/MiniChar/";
				string prefab = "{\"components\":[\"SkeletonAnimation\"],\"assets\":{\"skeletonDataAsset\":\"c00001_SkeletonData.asset\"}}";
				ServerAnswer.Bundle(data, "character/c00001", (assets + "c00001.prefab", prefab), (assets + "c00001_sl.prefab", prefab));
				ResourceUtil.LoadMiniChara("c00001", null);
				ScreenRun.RunUntil(() => MiniCharaManagerCtrl.Instance.HasCached("c00001", true));
				ScreenRun.Open(SQManager.SQ.PARTY);
				SQ_PartyCtrl party = null;
				ScreenRun.RunUntil(() => (party = Object.FindObjectOfType<SQ_PartyCtrl>()) != null && !party.m_ClickLock && Slot(0).GetComponentInChildren<SkeletonAnimation>() != null,
					(CharaProxy.m_List, ScreenRun.Charas),
					(PartyProxy.m_List, """{"default_party_no":1,"last_use_party_no":1,"party":[{"party_no":1,"leader_chara_id":"c00001","leader_chara_group_id":"g001"}]}"""));
				string error = ScreenRun.Errors();
				Assert.True(party != null && !party.m_ClickLock, "no input loop; errors:\n" + error);
				Assert.StartsWith("c00001_sl", Slot(0).GetComponentInChildren<SkeletonAnimation>()?.name);
				Assert.True(error.Length == 0, error);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		static PartyCharaOneCtrl Slot(int index) => Object.FindObjectsOfType(typeof(PartyCharaOneCtrl)).Cast<PartyCharaOneCtrl>().Single(one => one.m_Index == index);

		/// <summary>Taps slot <paramref name="slot"/>, then the list's row of <paramref name="chara"/>, answering the save: the rows listed.</summary>
		static string[] Change(SQ_PartyCtrl party, int slot, string chara)
		{
			Assert.True(ScreenRun.Tap(Slot(slot), "m_ButtonChangeChara"));
			ScreenRun.RunUntil(() => !party.m_ClickLock);
			string[] rows = ScreenRun.ListRows();
			Assert.True(ScreenRun.TapListRow(chara));
			ScreenRun.RunUntil(() => !party.m_ClickLock || SA.m_CommonDialogCtrl.IsOpen(), (PartyProxy.m_SetParty, "{}"));
			return rows;
		}
	}
}
