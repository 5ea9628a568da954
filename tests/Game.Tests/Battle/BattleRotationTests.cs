using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Battle
{
	// The rotation rows (rot_VOs) a motion switches to, applied frame by frame to the character's AnimParent.
	[Collection("Unity frame loop")]
	public class BattleRotationTests
	{
		/// <summary>
		/// The battle scene as the game opens it (its controller runs on its first frame), with the motion tables; its own start,
		/// which reads the quest's masters, is not given them.
		/// </summary>
		static string OpenBattle()
		{
			string data = ScreenRun.Start();
			GiveMasters();
			SA.m_SQManager.LoadAsync(SQManager.SQ.BATTLE);
			ScreenRun.RunUntil(() => SQ_BattleCtrl.Instance != null);
			return data;
		}

		/// <summary>
		/// Motion 1 of r001 plays the screen-centre row (type 40, turned 30 degrees about y, shifted by x 0.5) for 0.05 s; motion 1
		/// of r002 follows its holder's bone "arm" (move type 70) and turns with it about the chest (type 32). r003 has no motion.
		/// </summary>
		static void GiveMasters()
		{
			ServerAnswer.Master("motion_VOs", """
				[{"chara_id":"r001","id":1,"end_time":-1,"effect_id":1},{"chara_id":"r002","id":1,"end_time":-1,"effect_id":2,"move_id":2}]
				""", motion_Proxy.mfLoadAsync, motion_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("rot_VOs", """
				[{"chara_id":"r001","id":1,"end_time":0.05,"type":40,"angle_y":30,"x":0.5},{"chara_id":"r002","id":2,"end_time":-1,"type":32}]
				""", rot_Proxy.mfLoadAsync, rot_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("move_VOs", """[{"chara_id":"r002","id":2,"end_time":-1,"type":70,"param":"arm"}]""", move_Proxy.mfLoadAsync, move_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("chain_VOs", "[]", chain_Proxy.mfLoadAsync, chain_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("attack_VOs", "[]", attack_Proxy.mfLoadAsync, attack_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("effect_VOs", "[]", effect_Proxy.mfLoadAsync, effect_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("color_VOs", "[]", color_Proxy.mfLoadAsync, color_Proxy.mfIsLoadFinish);
			ServerAnswer.Master("se_VOs", "[]", se_Proxy.mfLoadAsync, se_Proxy.mfIsLoadFinish);
		}

		/// <summary>A copy of the map's enemy prefab, set up from its motion tables.</summary>
		static BattleEnemy Enemy(string id, GameObject animPrefab, Vector3 position)
		{
			BattleEnemy chara = Object.Instantiate(SQ_BattleCtrl.Instance.Map.m_BattleEnemyPrefab);
			chara.gameObject.SetActive(true);
			CharacterBaseInitArg arg = new CharacterBaseInitArg();
			arg.Set(BattleCharacterBase.CHARACTER_TYPE.ENEMY, BattleDefine.REGION.ENEMY, 1, id, 1, new BattleStatus(), new BattleBuff(),
				new BattleInputDummy(), animPrefab, null, new[] { id }, null, 1f, 2f, 0f, 1f, 1f, 1f, 1f, null);
			chara.Init(arg);
			// the battle has not started its clock (its load is not run): the character keeps its own
			chara.NoGameTimeScale = true;
			chara.transform.position = position;
			return chara;
		}

		[Fact]
		public void ScreenCentreRowFacesTheCentreShiftsByTheOffsetAndEndsBackUpright()
		{
			string data = OpenBattle();
			try
			{
				// straight above the centre of the battle camera, which looks down +z
				Vector3 camera = SQ_BattleCtrl.Instance.BattleCamera.TargetCamera.transform.position;
				BattleEnemy chara = Enemy("r001", null, camera + new Vector3(0f, 1f, 10f));
				chara.ModeChange((BattleDefine.CHARA_MODE)1);
				Engine.RunFrame();

				Assert.Equal(0f, Mathf.DeltaAngle(chara.AnimParent.localEulerAngles.z, -90f), 3);
				Assert.Equal(new Vector3(0.5f, 0f, 0f), chara.AnimParent.localPosition);
				// the row ends at 0.05 s: upright and back in place
				for (int i = 0; i < 5; i++)
					Engine.RunFrame();
				Assert.Equal(0f, Mathf.DeltaAngle(chara.AnimParent.localEulerAngles.y, 0f), 3);
				Assert.Equal(0f, Mathf.DeltaAngle(chara.AnimParent.localEulerAngles.z, 0f), 3);
				Assert.Equal(Vector3.zero, chara.AnimParent.localPosition);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}

		[Fact]
		public void HeldCharacterTurnsWithItsParentsBoneAboutTheChest()
		{
			string data = OpenBattle();
			try
			{
				// the holder's skeleton: its bone "arm" turned 30 degrees
				string dir = Path.Combine(Engine.DataPath, "Resources/BattleRotationTests");
				Directory.CreateDirectory(dir);
				File.WriteAllText(Path.Combine(dir, "r003_Skeleton.json"), """{"bones":[{"name":"root"},{"name":"arm","parent":"root","rotation":30}]}""");
				File.WriteAllText(Path.Combine(dir, "r003_SkeletonData.asset"), """{"skeletonJSON":"r003_Skeleton.json"}""");
				File.WriteAllText(Path.Combine(dir, "r003.prefab"), """{"components":["SkeletonAnimation"],"assets":{"skeletonDataAsset":"r003_SkeletonData.asset"}}""");
				BattleEnemy holder = Enemy("r003", Resources.Load<GameObject>("BattleRotationTests/r003"), Vector3.zero);
				BattleEnemy held = Enemy("r002", null, Vector3.zero);
				// held as a grab holds it: under the holder's transform
				held.transform.SetParent(holder.transform, false);
				held.ModeChange((BattleDefine.CHARA_MODE)1);
				// the first frame's move finds the bone, the next frame's rotation reads it
				Engine.RunFrame();
				Engine.RunFrame();

				Assert.Equal(30f, held.AnimParent.localEulerAngles.z, 3);
				// the chest (half the body height) stays where it was: the feet move out from under it
				float half = held.BodyHeight / 2f;
				Assert.Equal(half * Mathf.Sin(30f * Mathf.Deg2Rad), held.AnimParent.localPosition.x, 3);
				Assert.Equal(half - half * Mathf.Cos(30f * Mathf.Deg2Rad), held.AnimParent.localPosition.y, 3);
			}
			finally
			{
				ScreenRun.Finish(data);
			}
		}
	}
}
