/*
 * Keeps this object pinned to a named bone of a Spine skeleton. Init parents the object under the
 * skeleton's transform and looks up the bone once. LateUpdate then copies the bone's world
 * position plus an offset into the local position every frame.
 */
using UnityEngine;
using Spine;


public class BattleBoneTrace : MonoBehaviour {


	//---------------------
	//アタッチしたい相手側
	//---------------------
	[SerializeField]
	private string m_BoneName;
	//ボーンのオフセット
	[SerializeField]
	private Vector3 m_Offset;

	private SkeletonAnimation	m_Anim;
	private Spine.Bone			m_AttachParentBone;

	public void Init(SkeletonAnimation anim)	{
		
		gameObject.transform.SetParent(anim.transform, false);

		m_Anim = anim;
		// The bone is matched by exact name; if none matches, the reference stays null and
		// LateUpdate never moves the object.
		m_AttachParentBone = m_Anim.Skeleton.Bones.Find ( x => x.Data.name == m_BoneName );
		//-----------------------
		//ボーントレースに必要な要素を2回の演算で埋め込むことを想定。
		//-----------------------
		BattleExtensionHandle handler = gameObject.GetComponent<BattleExtensionHandle> ();
		if (handler != null && handler.IsExceptionHandle(BattleExtensionHandle.ExceptionHandle.DO_UPDATE_IS_INIT_BONE_TRACE) ) {
			// A zero-time update of the skeleton makes the bone's world position current before
			// the first placement below.
			m_Anim.Update (0.0f);
		}
		
		if(m_AttachParentBone != null ) {
			// Places the object right away, so it does not sit at the origin until the first
			// LateUpdate.
			LateUpdate();

		}else{
			new BaseDebug().LogError("ボーンが見つかりません:" + m_BoneName);
		}

	}


	private void LateUpdate(){
		
		if(m_AttachParentBone != null) {
			// Spine bone world coordinates are relative to the skeleton's transform, which is why
			// the object is parented under it; Z is forced to 0 before the offset is added.
			this.transform.localPosition = new Vector3( m_AttachParentBone.WorldX ,  m_AttachParentBone.WorldY , 0 ) + m_Offset;
		}

	}

}
