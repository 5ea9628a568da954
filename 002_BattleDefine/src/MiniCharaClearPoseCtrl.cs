/*
 * Chooses Spine animation names for a mini character's clear and stand poses, using a name only
 * once FindAnimation finds it in the skeleton data; when form is above zero, form-specific names
 * are tried first.
 */
using UnityEngine;


public class MiniCharaClearPoseCtrl
{
	static private string	GetClearPoseNameInner(SkeletonAnimation iSkeltonAnim, string aDefault, string aFormat, ref int iIndex)
	{
		if (iIndex == 0)
		{
			iIndex = 1;
		}
		
		// Counts down from iIndex to the highest numbered pose that exists and leaves iIndex one
		// past it; with clear1_1 and clear1_2, calls from 0 return 1, 2, then 2 again.
		while(iIndex > 0)
		{
			string aPose = string.Format(aFormat, iIndex);
			if (iSkeltonAnim.state.Data.skeletonData.FindAnimation(aPose) != null)
			{
				++iIndex;
				return aPose;
			}
			--iIndex;
		}
		
		if (iSkeltonAnim.state.Data.skeletonData.FindAnimation(aDefault) != null)
		{
			return aDefault;
		}
		return null;
	}
	
	static public string	GetClearPoseName(SkeletonAnimation iSkeltonAnim, ref int iIndex)
	{
		string aName = GetClearPoseNameInner(iSkeltonAnim, "clear", "clear1_{0}", ref iIndex);
		if (aName != null)
		{
			return aName;
		}
		return "ui_clear";
	}

	static public string	GetClearPoseNameForResult(SkeletonAnimation iSkeltonAnim, int form, ref int iIndex)
	{
		if (form > 0)
		{
			// Works on a copy because a failed search leaves the index at zero, and the caller's
			// index must stay usable for the plain clear poses.
			int tmpIndex = iIndex;
			string aNameForm = GetClearPoseNameInner(iSkeltonAnim, "02_clear", "02_clear1_{0}", ref tmpIndex);
			if (aNameForm != null)
			{
				iIndex = tmpIndex;
				return aNameForm;
			}
		}
		return GetClearPoseName(iSkeltonAnim, ref iIndex);
	}
	
	static public string	GetStandPoseNameForResult(SkeletonAnimation iSkeltonAnim, int form)
	{
		if (form > 0 && iSkeltonAnim.state.Data.skeletonData.FindAnimation("02_stand") != null)
		{
			return "02_stand";
		}
		return "stand";
	}
}
