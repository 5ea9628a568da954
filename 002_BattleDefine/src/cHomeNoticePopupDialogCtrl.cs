/*
 * Home news popup built on StandardDialogCtrl. SetDisplay stores the news ID, URL and image path
 * from a HomeNewsBannerVO, then asks ResourceUtil for the image. When the image arrives, it fills
 * the image and sizes it to the texture. Open and Close play common SE 5 and 6 before running the
 * base behaviour. Update and OpenRq simply pass through to the base class.
 */
using UnityEngine;
using UnityEngine.UI;

public class cHomeNoticePopupDialogCtrl : StandardDialogCtrl
{
    //-------------------------------------
    [SerializeField]
    private Image	m_NoticeImage;
	//-------------------------------------

    //お知らせIDです
    public string news_id { private set; get; }
    //お知らせURLです
    public string news_url { private set; get; }
    //画像PATH
    public string image_path { private set; get; }

    /// <summary>
    /// unity func
    /// </summary>
    private void OnDestroy()
    {
        m_NoticeImage.sprite = null;
        m_NoticeImage        = null;
    }

    // Update is called once per frame
    protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// 開く
	/// </summary>
	/// <param name="a_CalleBackAfterOpening">開き終わったコールバック</param>
	public override void OpenRq(System.Action a_CalleBackAfterOpening = null)
	{
		base.OpenRq(a_CalleBackAfterOpening);
	}

	/// <summary>
	/// 即時で開く
	/// </summary>
	public override void Open()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(5);

		base.Open();
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close()
	{
		SA.m_SoundManagerCtrl.PlayCommonSE(6);

		base.Close();
	}

    /// <summary>
    /// ホームお知らせポップアップ表示
    /// </summary>
    /// <param name="_homeNewsBanneVO"></param>
    public void SetDisplay(HomeNewsBannerVO _homeNewsBanneVO)
    {
        // The properties are set before the image load, so callers can read them even while the
        // image is still pending.
        news_id = _homeNewsBanneVO.news_id;
        news_url = _homeNewsBanneVO.news_url;
        image_path = _homeNewsBanneVO.image_path;
        ResourceUtil.LoadMyPageBannerImage(image_path, (_tex) =>
        {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            m_NoticeImage.sprite = Sprite.Create(_tex, new Rect(0, 0, (float)_tex.width, (float)_tex.height), Vector2.zero);
            // Sized to the texture's pixel dimensions; a 600×300 texture gives a 600×300 rect.
            m_NoticeImage.GetComponent<RectTransform>().sizeDelta = new Vector2(_tex.width, _tex.height);
        });


    }
}
