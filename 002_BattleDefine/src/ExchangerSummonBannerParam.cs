/*
 * Pairs a banner id with its sprite and with the exchange-ticket master record looked up by that
 * id at construction.
 */
using UnityEngine;

/// <summary>
/// ガチャバナー用、先にコイツの配列作ってガチャ情報取る
/// </summary>
public class ExchangerSummonBannerParam
{
	/// <summary>ガチャ画像のスプライト格納</summary>
	private Sprite m_BannerSprite;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="bannerId">ガチャID</param>
	/// <param name="sprite">ガチャバナーのスプライト</param>
	public ExchangerSummonBannerParam(string bannerId, Sprite sprite)
	{
		//ガチャバナーリソースを用意する
		this.BannerId = bannerId;
		this.m_BannerSprite = sprite;
		// Looked up once here; the BannerSprite setter later replaces only the sprite, not this
		// record.
		this.Master = exchange_ticket_mast_Proxy.GetMasterFromID(bannerId);
	}

	/// <summary>ガチャID</summary>
	public string BannerId { get; private set; }
	
	/// <summary>ガチャバナーImageをCtrlに渡すための</summary>
	public Sprite BannerSprite 
	{
		set
		{
			this.m_BannerSprite = value;
		}

		get
		{
			return this.m_BannerSprite;
		}
	}

	/// <summary>ガチャマスタ</summary>
	public exchange_ticket_mast_VO Master { get; private set; }

	/// <summary>
	/// 外部からAssetBundle時Scale版を開放する
	/// </summary>
	public void ReleaseSprite()
	{
		// The field itself is not cleared here, so the BannerSprite getter still returns the same
		// reference afterwards.
		MemUtil.SafeReleaseSprite( m_BannerSprite );
	}

}
