using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Data
{
	[Collection("Unity frame loop")]
	public class ReviseAnswerTests
	{
		[Fact]
		public void ARevisedSheetFromTheAnswerOpensItsIcons()
		{
			ServerAnswer.Setup();
			ServerAnswer.Master("chara_soul_release_mast_VOs", """
				[{"soul_id":"s1","soul_type":"atk1","release_rank":1,"release_level":5,"item_info":"I:i01:2"}]
				""", chara_soul_release_mast_Proxy.mfLoadAsync, chara_soul_release_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_soul_sheet_mast_VOs", """
				[{"chara_id":"c1","sheet_id":1,"sheet_name":"First","release_sheet_rank":1,"release_sheet_rank_soul_point":30,"soul_id":"s1"}]
				""", chara_soul_sheet_mast_Proxy.mfLoadAsync, chara_soul_sheet_mast_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chara_soul_mast_VOs", """
				[{"soul_type":"atk1","name":"Attack","desc":"","type":"sta","set":1,"value":10}]
				""", chara_soul_mast_Proxy.mfLoadAsync, chara_soul_mast_Proxy.mfIsLoadFinish);
			SVO.on_view_chara = new CharaVO { chara_id = "c1", level = 10 };
			List<SoulSheetVO> sheets = null;

			CharaProxy.ReviseCheck("c1", result => sheets = result);
			ServerAnswer.Send(CharaProxy.m_ReviseCheck, """
				{"soul_sheet":[{"sheet_id":1,"sheet_type":"normal","open":true,"soul_release":[
				{"soul_group_id":"g1","soul_id":"s1","release":false,"release_order":1}]}]}
				""");

			CharacterReviseIconCtrl icon = new GameObject("ReviseIcon", typeof(RectTransform)).AddComponent<CharacterReviseIconCtrl>();
			icon.Make(sheets[0].soul_release[0], true, sheets[0].sheet_id.ToString());
			Assert.Equal("Attack", icon.charaSoulMastVO.name);
			Assert.Equal(30, sheets[0].release_sheet_rank_soul_point);
			Object.Destroy(icon.gameObject);
		}
	}
}
