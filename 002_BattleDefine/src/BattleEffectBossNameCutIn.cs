/*
 * Cut-in that fills BattleUI's shared boss-name and ruby overlays and drives their animator with
 * Open and Close triggers; both overlays are hidden again when this object is destroyed.
 */
using UnityEngine;

public class BattleEffectBossNameCutIn : BattleEffectCutIn
{

	private void OnDestroy()
	{
		if(BattleUI.Instance != null)
		{
			BattleUI.Instance.BossNameOverlay.gameObject.SetActive(false);
			BattleUI.Instance.BossNameRubyOverlay.gameObject.SetActive(false);
		}
	}

	public void SetBossNameText(string bossName, string ruby)
	{
		if(StringExtension.IsNullOrNullStringOrEmpty(bossName) == false)
		{
			BattleUI.Instance.BossNameOverlay.text = bossName;
			BattleUI.Instance.BossNameOverlay.gameObject.SetActive(true);
		}
		else
		{
			BattleUI.Instance.BossNameOverlay.gameObject.SetActive(false);
		}

		if(StringExtension.IsNullOrNullStringOrEmpty(ruby) == false)
		{
			BattleUI.Instance.BossNameRubyOverlay.text = ruby;
			BattleUI.Instance.BossNameRubyOverlay.gameObject.SetActive(true);
			Vector2 size = BattleUI.Instance.BossNameRubyOverlay.rectTransform.sizeDelta;
			// The ruby label takes the name overlay's preferred width so it spans the name; with
			// an empty name, that width comes from whatever text the overlay last held.
			size.x = BattleUI.Instance.BossNameOverlay.preferredWidth;
			BattleUI.Instance.BossNameRubyOverlay.rectTransform.sizeDelta = size;
		}
		else
		{
			BattleUI.Instance.BossNameRubyOverlay.gameObject.SetActive(false);
		}
	}

	public void Open()
	{
		BattleUI.Instance.BossNameAnimator.SetTrigger("Open");
	}

	public void Close()
	{
		BattleUI.Instance.BossNameAnimator.SetTrigger("Close");
	}
}
