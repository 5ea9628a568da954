/*
 * Holds the data for one exchange banner: a control id, a URL, a sprite, and a flag that decides
 * how the sprite is released. ReleaseSprite destroys both sprite and texture when the flag is set,
 * and otherwise only releases the sprite.
 */
using UnityEngine;

public class ExchangerBannerParam
{
	private Sprite m_BannerSprite;

	public bool isDownloadedBannerSprite;

	public string eventAchievementControlId { get; private set; }

	public string bannerUrl { get; private set; }

	public Sprite bannerSprite
	{
		get
		{
			return m_BannerSprite;
		}
		set
		{
			m_BannerSprite = value;
		}
	}

	public ExchangerBannerParam(string _eventAchievementControlId, string _bannerUrl, Sprite _bannerSprite, bool _isBannerLoadFailure)
	{
		eventAchievementControlId = _eventAchievementControlId;
		bannerUrl = _bannerUrl;
		bannerSprite = _bannerSprite;
		// isDownloadedBannerSprite takes the value passed as _isBannerLoadFailure.
		isDownloadedBannerSprite = _isBannerLoadFailure;
	}

	public void SetBannerSprite(Sprite banner)
	{
		m_BannerSprite = banner;
		// When the flag is clear, banner must be non-null, because its name is set to the control
		// id.
		if (!isDownloadedBannerSprite)
		{
			m_BannerSprite.name = eventAchievementControlId;
		}
	}

	public void ReleaseSprite()
	{
		if (isDownloadedBannerSprite)
		{
			MemUtil.SafeDestroySpriteAndTexture2D(ref m_BannerSprite);
		}
		else
		{
			MemUtil.SafeReleaseSprite(m_BannerSprite);
		}
	}
}
