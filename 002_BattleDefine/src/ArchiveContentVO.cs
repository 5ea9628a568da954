/// <summary>
/// 図鑑の音楽・ムービー1件。
/// </summary>
public class ArchiveContentVO
{
	/// <summary>
	/// sub_category_typeの値
	/// </summary>
	public enum ARCHIVE_CONTENT_SUB_CATEGORY
	{
		/// <summary>
		/// These values are compared with sub_category_type. Any other value is neither sound nor
		/// movie.
		/// </summary>
		CHARA_SONG = 1,
		VOICE = 2,
		MOVIE = 101,
	}

	public string resource_id;
	public int no;
	public int main_category_type;
	public int sub_category_type;
	public string filename;
	public string main_title_text;
	public string sub_title_text;
	public WebAssetImageVO cms_param;

	/// <summary>キャラソング(BGMとして鳴らす)</summary>
	public bool IsBGM { get { return sub_category_type == (int)ARCHIVE_CONTENT_SUB_CATEGORY.CHARA_SONG; } }

	/// <summary>ボイス(SEとして鳴らす)</summary>
	public bool IsSE { get { return sub_category_type == (int)ARCHIVE_CONTENT_SUB_CATEGORY.VOICE; } }

	/// <summary>
	/// Sound means song or voice. For a MOVIE value, or any unlisted value, both flags are false.
	/// </summary>
	public bool IsSoundContent { get { return IsBGM || IsSE; } }

	public bool IsMovieContent { get { return sub_category_type == (int)ARCHIVE_CONTENT_SUB_CATEGORY.MOVIE; } }
}
