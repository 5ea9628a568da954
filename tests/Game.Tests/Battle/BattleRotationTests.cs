using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.Battle
{
	// The rotation rows a motion switches to (BattleCharacterBase.StartRotData), applied frame by frame (UpdateRot).
	[Collection("Unity frame loop")]
	public class BattleRotationTests
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

		static void Set(object target, string name, object value) => target.GetType().GetField(name, Any).SetValue(target, value);
		static void Set(BattleCharacterBase chara, string name, object value) => typeof(BattleCharacterBase).GetField(name, Any).SetValue(chara, value);
		static void Call(BattleCharacterBase chara, string name, params object[] args) => typeof(BattleCharacterBase).GetMethod(name, Any).Invoke(chara, args);

		static BattleEnemy Character(Vector3 position, out Transform animParent)
		{
			BattleEnemy chara = new GameObject("Chara").AddComponent<BattleEnemy>();
			chara.transform.position = position;
			animParent = new GameObject("AnimParent").transform;
			animParent.SetParent(chara.transform, false);
			Set(chara, "m_AnimParent", animParent);
			Call(chara, "InitRot");
			return chara;
		}

		static void Play(BattleCharacterBase chara, BattleRotData last, BattleRotData row)
		{
			Call(chara, "StartRotData", last, row);
			Call(chara, "UpdateRot", 1f / 60f);
		}

		[Fact]
		public void ParentBoneRowTurnsWithTheHeldBoneAboutTheChestAndEndsBackUpright()
		{
			ServerAnswer.Setup();
			BattleEnemy chara = Character(Vector3.zero, out Transform animParent);
			// a bone turned 30 degrees, taken from a skeleton read from its JSON, as BattleBoneTrace takes one
			string json = System.IO.Path.Combine(Engine.DataPath, "Resources/BattleRotationTests/skeleton.json");
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(json));
			System.IO.File.WriteAllText(json, """{"bones":[{"name":"root"},{"name":"arm","parent":"root","rotation":30}]}""");
			SkeletonDataAsset asset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
			asset.skeletonJSON = Resources.Load<TextAsset>("BattleRotationTests/skeleton");
			GameObject parent = new GameObject("Parent");
			parent.SetActive(false);
			SkeletonAnimation anim = parent.AddComponent<SkeletonAnimation>();
			anim.skeletonDataAsset = asset;
			parent.SetActive(true);
			Set(chara, "m_AttachParentBone", anim.Skeleton.Bones.Find(x => x.Data.name == "arm"));

			// type 32: the parent bone's angle (3x), turned about the chest (BODY_CENTER_SHFT_ROT)
			var row = new BattleRotData(new rot_VO { type = 32, end_time = -1 });
			Play(chara, null, row);
			Assert.Equal(30f, animParent.localEulerAngles.z, 3);
			// the chest (half the body height) stays where it was: the feet move out from under it
			float half = chara.BodyHeight / 2f;
			Assert.Equal(half * Mathf.Sin(30f * Mathf.Deg2Rad), animParent.localPosition.x, 3);
			Assert.Equal(half - half * Mathf.Cos(30f * Mathf.Deg2Rad), animParent.localPosition.y, 3);

			Play(chara, row, null);
			Assert.Equal(0f, animParent.localEulerAngles.z, 3);
			Assert.Equal(Vector3.zero, animParent.localPosition);
		}

		[Fact]
		public void ScreenCentreRowFacesTheCentreAndShiftsByTheOffset()
		{
			SQ_BattleCtrl battle = new GameObject("Battle").AddComponent<SQ_BattleCtrl>();
			typeof(SQ_BattleCtrl).GetProperty("Instance").SetValue(null, battle);
			BattleCamera camera = new GameObject("BattleCamera").AddComponent<BattleCamera>();
			Set(battle, "m_Camera", camera);

			// straight above the centre of a camera looking down +z
			BattleEnemy chara = Character(camera.TargetCamera.transform.position + new Vector3(0f, 1f, 10f), out Transform animParent);
			// type 40: the screen-centre angle (4x), shifted as it stands (SHFT_ROT_SHIFT)
			Play(chara, null, new BattleRotData(new rot_VO { type = 40, end_time = -1, x = 0.5f }));

			Assert.Equal(0f, Mathf.DeltaAngle(animParent.localEulerAngles.z, -90f), 3);
			Assert.Equal(new Vector3(0.5f, 0f, 0f), animParent.localPosition);
			typeof(SQ_BattleCtrl).GetProperty("Instance").SetValue(null, null);
		}
	}
}
