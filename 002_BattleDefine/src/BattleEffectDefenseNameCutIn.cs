/*
 * Cut-in that shows a defense name in BattleUI's name overlay, a duplicate effect overlay and a
 * ruby label, and animates them with Open and Close triggers; all three are hidden when this
 * object is destroyed.
 */
using UnityEngine;

public class BattleEffectDefenseNameCutIn : BattleEffectCutIn
{

	private void OnDestroy()
	{
		if(BattleUI.Instance != null)
		{
			BattleUI.Instance.DefenseNameOverlay.gameObject.SetActive(false);
			BattleUI.Instance.DefenseNameEffectOverlay.gameObject.SetActive(false);
			BattleUI.Instance.DefenseNameRubyOverlay.gameObject.SetActive(false);
		}
	}
	
	public void SetDefenseNameText(string name, string ruby)
	{
		// The name and effect overlays are given the same text and visibility.
		if(StringExtension.IsNullOrNullStringOrEmpty(name) == false)
		{
			BattleUI.Instance.DefenseNameOverlay.text = name;
			BattleUI.Instance.DefenseNameOverlay.gameObject.SetActive(true);
			BattleUI.Instance.DefenseNameEffectOverlay.text = name;
			BattleUI.Instance.DefenseNameEffectOverlay.gameObject.SetActive(true);
		}
		else
		{
			BattleUI.Instance.DefenseNameOverlay.gameObject.SetActive(false);
			BattleUI.Instance.DefenseNameEffectOverlay.gameObject.SetActive(false);
		}
		
		if(StringExtension.IsNullOrNullStringOrEmpty(ruby) == false)
		{
			BattleUI.Instance.DefenseNameRubyOverlay.text = ruby;
			BattleUI.Instance.DefenseNameRubyOverlay.gameObject.SetActive(true);
			Vector2 size = BattleUI.Instance.DefenseNameRubyOverlay.rectTransform.sizeDelta;
			// The ruby width matches the name's preferred width, so it spans the name.
			size.x = BattleUI.Instance.DefenseNameOverlay.preferredWidth;
			BattleUI.Instance.DefenseNameRubyOverlay.rectTransform.sizeDelta = size;
		}
		else
		{
			BattleUI.Instance.DefenseNameRubyOverlay.gameObject.SetActive(false);
		}
	}

	public void Open()
	{
		BattleUI.Instance.DefenseNameAnimator.SetTrigger("Open");
	}

	public void Close()
	{
		BattleUI.Instance.DefenseNameAnimator.SetTrigger("Close");
	}
}
