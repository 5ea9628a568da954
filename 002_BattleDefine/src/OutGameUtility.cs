using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using SecureLib;

public static class OutGameUtility
{
	public static bool ChangeSakashoInitialized()
	{
		bool IsInit;
		switch(SVO.server_define_type)
		{
		case ServerDefineType.Live:
			// 本番
			SVO.m_SakashoAssetBaseUrl = OutGameConst.sakashoAssetBaseUrlLIVE;
			IsInit = SakashoInitializer.Initialize (1, OutGameConst.sakashoGameIdLIVE, OutGameConst.sakashoCommonKeyLIVE);
			break;
		case ServerDefineType.Stage:
		case ServerDefineType.Staging2:
			SVO.m_SakashoAssetBaseUrl = OutGameConst.sakashoAssetBaseUrlSTAGE;
			IsInit = SakashoInitializer.Initialize (0, OutGameConst.sakashoGameIdStage, OutGameConst.sakashoCommonKeyStage);
			break;
		case ServerDefineType.Stage2:
		case ServerDefineType.Stage3:
		case ServerDefineType.Dev3:
		case ServerDefineType.Dev4:
			SVO.m_SakashoAssetBaseUrl = OutGameConst.sakashoAssetBaseUrlDev;
			IsInit = SakashoInitializer.Initialize (0, OutGameConst.sakashoGameIdDev, OutGameConst.sakashoCommonKeyDev);
			break;
		case ServerDefineType.Stage4:
		case ServerDefineType.Stage5:
		case ServerDefineType.Stage6:
		case ServerDefineType.Stage7:
		case ServerDefineType.Stage8:
			SVO.m_SakashoAssetBaseUrl = OutGameConst.sakashoAssetBaseUrlQA;
			IsInit = SakashoInitializer.Initialize (0, OutGameConst.sakashoGameIdQA, OutGameConst.sakashoCommonKeyQA);
			break;
		case ServerDefineType.Stage9:
		case ServerDefineType.Stage10:
			SVO.m_SakashoAssetBaseUrl = OutGameConst.sakashoAssetBaseUrlQA;
			IsInit = SakashoInitializer.Initialize (0, OutGameConst.sakashoGameIdQA, OutGameConst.sakashoCommonKeyQA);
			break;
		case ServerDefineType.Asia:
			SVO.m_SakashoAssetBaseUrl = OutGameConst.sakashoAssetBaseUrlASIA;
			IsInit = SakashoInitializer.Initialize (0, OutGameConst.sakashoGameIdASIA, OutGameConst.sakashoCommonKeyASIA);
			break;
		case ServerDefineType.Korea:
			SVO.m_SakashoAssetBaseUrl = OutGameConst.sakashoAssetBaseUrlKOREA;
			IsInit = SakashoInitializer.Initialize (0, OutGameConst.sakashoGameIdKOREA, OutGameConst.sakashoCommonKeyKOREA);
			break;
		case ServerDefineType.KoreaQA:
			SVO.m_SakashoAssetBaseUrl = OutGameConst.sakashoAssetBaseUrlKOREAQA;
			IsInit = SakashoInitializer.Initialize (0, OutGameConst.sakashoGameIdKOREAQA, OutGameConst.sakashoCommonKeyKOREAQA);
			break;
		default:
			SVO.m_SakashoAssetBaseUrl = OutGameConst.sakashoAssetBaseUrlDev;
			IsInit = SakashoInitializer.Initialize (0, OutGameConst.sakashoGameIdDev, OutGameConst.sakashoCommonKeyDev);
			break;
		}

		return IsInit;
	}

	public static void SaveUUIDAndSalt()
	{
		switch(SVO.server_define_type)
		{
		case ServerDefineType.Stage2:
			PlayerPrefs.SetString("uuid2", SVO.uuid);
			PlayerPrefs.SetString("salt2", SVO.salt);
			break;
		case ServerDefineType.Stage3:
			PlayerPrefs.SetString("uuid3", SVO.uuid);
			PlayerPrefs.SetString("salt3", SVO.salt);
			break;
		case ServerDefineType.Dev3:
			PlayerPrefs.SetString("uuidDev3", SVO.uuid);
			PlayerPrefs.SetString("saltDev3", SVO.salt);
			break;
		case ServerDefineType.Dev4:
			PlayerPrefs.SetString("uuidDev4", SVO.uuid);
			PlayerPrefs.SetString("saltDev4", SVO.salt);
			break;
		case ServerDefineType.Stage4:
			PlayerPrefs.SetString("uuid4", SVO.uuid);
			PlayerPrefs.SetString("salt4", SVO.salt);
			break;
		case ServerDefineType.Stage5:
			PlayerPrefs.SetString("uuid5", SVO.uuid);
			PlayerPrefs.SetString("salt5", SVO.salt);
			break;
		case ServerDefineType.Stage6:
			PlayerPrefs.SetString("uuid6", SVO.uuid);
			PlayerPrefs.SetString("salt6", SVO.salt);
			break;
		case ServerDefineType.Stage7:
			PlayerPrefs.SetString("uuid7", SVO.uuid);
			PlayerPrefs.SetString("salt7", SVO.salt);
			break;
		case ServerDefineType.Stage8:
			PlayerPrefs.SetString("uuid8", SVO.uuid);
			PlayerPrefs.SetString("salt8", SVO.salt);
			break;
		case ServerDefineType.Stage9:
			PlayerPrefs.SetString("uuid9", SVO.uuid);
			PlayerPrefs.SetString("salt9", SVO.salt);
			break;
		case ServerDefineType.Stage10:
			PlayerPrefs.SetString("uuid10", SVO.uuid);
			PlayerPrefs.SetString("salt10", SVO.salt);
			break;
		case ServerDefineType.Asia:
			PlayerPrefs.SetString("uuidAsia", SVO.uuid);
			PlayerPrefs.SetString("saltAsia", SVO.salt);
			break;
		case ServerDefineType.Korea:
			PlayerPrefs.SetString("uuidKorea", SVO.uuid);
			PlayerPrefs.SetString("saltKorea", SVO.salt);
			break;
		case ServerDefineType.KoreaQA:
			PlayerPrefs.SetString("uuidKoreaQA", SVO.uuid);
			PlayerPrefs.SetString("saltKoreaQA", SVO.salt);
			break;
		default:
			PlayerPrefs.SetString("uuid", SVO.uuid);
			PlayerPrefs.SetString("salt", SVO.salt);
			break;
		}
		// 即時反映
		PlayerPrefs.Save();
	}
	public static void LoadUUIDAndSalt()
	{
		switch(SVO.server_define_type)
		{
		case ServerDefineType.Stage2:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_token2",  string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuid2",  string.Empty);
			SVO.salt = PlayerPrefs.GetString("salt2",  string.Empty);
			break;
		case ServerDefineType.Stage3:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_token3",  string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuid3",  string.Empty);
			SVO.salt = PlayerPrefs.GetString("salt3",  string.Empty);
			break;
		case ServerDefineType.Dev3:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_tokenDev3", string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuidDev3", string.Empty);
			SVO.salt = PlayerPrefs.GetString("saltDev3", string.Empty);
			break;
		case ServerDefineType.Dev4:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_tokenDev4", string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuidDev4", string.Empty);
			SVO.salt = PlayerPrefs.GetString("saltDev4", string.Empty);
			break;
		case ServerDefineType.Stage4:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_token4",  string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuid4",  string.Empty);
			SVO.salt = PlayerPrefs.GetString("salt4",  string.Empty);
			break;
		case ServerDefineType.Stage5:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_token5",  string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuid5",  string.Empty);
			SVO.salt = PlayerPrefs.GetString("salt5",  string.Empty);
			break;
		case ServerDefineType.Stage6:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_token6",  string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuid6",  string.Empty);
			SVO.salt = PlayerPrefs.GetString("salt6",  string.Empty);
			break;
		case ServerDefineType.Stage7:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_token7",  string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuid7",  string.Empty);
			SVO.salt = PlayerPrefs.GetString("salt7",  string.Empty);
			break;
		case ServerDefineType.Stage8:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_token8",  string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuid8",  string.Empty);
			SVO.salt = PlayerPrefs.GetString("salt8",  string.Empty);
			break;
		case ServerDefineType.Stage9:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_token9",  string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuid9",  string.Empty);
			SVO.salt = PlayerPrefs.GetString("salt9",  string.Empty);
			break;
		case ServerDefineType.Stage10:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_token10",  string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuid10",  string.Empty);
			SVO.salt = PlayerPrefs.GetString("salt10",  string.Empty);
			break;
		case ServerDefineType.Asia:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_tokenAsia", string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuidAsia", string.Empty);
			SVO.salt = PlayerPrefs.GetString("saltAsia", string.Empty);
			break;
		case ServerDefineType.Korea:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_tokenKorea", string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuidKorea", string.Empty);
			SVO.salt = PlayerPrefs.GetString("saltKorea", string.Empty);
			break;
		case ServerDefineType.KoreaQA:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_tokenKoreaQA", string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuidKoreaQA", string.Empty);
			SVO.salt = PlayerPrefs.GetString("saltKoreaQA", string.Empty);
			break;
		default:
			SVO.sakasho_player_token = PlayerPrefs.GetString("sakasho_user_token",  string.Empty);
			SVO.uuid = PlayerPrefs.GetString("uuid",  string.Empty);
			SVO.salt = PlayerPrefs.GetString("salt",  string.Empty);
			break;
		}
	}
	
	public static bool IsNeedDailyLoginAPI()
	{
		string strLastDataTime = PlayerPrefs.GetString("DailyLogin");
		if(string.IsNullOrEmpty(strLastDataTime))
		{
			return true;
		}
		
		long lastDateTime = Convert.ToInt64(strLastDataTime);
		DateTime lastTime = DateTime.FromBinary(lastDateTime);

		DateTime curTime = TimeUtil.UnixTimeToDateTime(TimeUtil.GetNowUnixTimeStamp());

		DateTime gLastDataTime = GetGameDateTime (lastTime);
		DateTime gCurTime = GetGameDateTime (curTime);

		if (gCurTime > gLastDataTime) {
			return true;
		}

		return false;
	}
	
	public static DateTime GetGameDateTime(DateTime date)
	{
		// +9時間
		TimeSpan fixTime = new TimeSpan(9, 0, 0);
		DateTime retTime = date + fixTime;
		
		// 本来の日時を保持
		DateTime srcTime =  new DateTime(retTime.Year, retTime.Month, retTime.Day);
		
		// -1日
		TimeSpan oneDayfixTime = new TimeSpan(24, 0, 0);
		DateTime oneDayTime =  srcTime - oneDayfixTime;
		
		if (retTime.Hour >= 4)
		{
			return srcTime;
		}
		else
		{
			return oneDayTime;
		}
	}
	
	public static IconType GetIconType(string id)
	{
		if(id.StartsWith("cos") || id.StartsWith("bg") || id.StartsWith("itm") || id.StartsWith("i"))
		{
			return IconType.Item;
		}
		else if(id.StartsWith("c"))
		{
			return IconType.Character;
		}
		else if(id.StartsWith("mr") || id.StartsWith("r"))
		{
			return IconType.Accessory;
		}
		else
		{
			return IconType.Etc;
		}
	}

	public static Sprite GetSpriteFromTexture(Texture2D a_Texture)
	{
		return Sprite.Create(a_Texture, new Rect(0, 0, a_Texture.width, a_Texture.height), new Vector2(0f, 0.5f));
	}

	public static int GetListCount(int numerator, int denominator)
	{
		int remainder = 0;

		remainder = numerator % denominator;

		if (remainder == 0)
		{
			return (numerator / denominator);
		}
		else
		{
			return (numerator / denominator + 1);
		}
	}

	/// <summary>
	/// 複数のタッチ入力を許可するか.
	/// </summary>
	public static void EnabledMultiTouch(bool enabled)
	{
		Input.multiTouchEnabled = enabled;
	}
	
	/// <summary>
	/// マルチタッチが可能かどうかを取得する
	/// </summary>
	public static bool GetInputMultiTouchState()
	{
		return Input.multiTouchEnabled;
	}

	/// <summary>
	/// 引数のマテリアルを解放されます.
	/// </summary>
	public static void ReleaseMaterial(Material material)
	{
		if(material == null)
		{
			return;
		}

		material = null;
	}

	/// <summary>
	/// 引数のマテリアルを解放されます.
	/// </summary>
	public static void ReleaseMaterial(Material[] materials)
	{
		for(int i = 0; i < materials.Length; i++)
		{
			if(materials[i] == null)
			{
				continue;
			}
			
			materials[i] = null;
		}
	}

	public static string[] ParseMessage(string message)
	{
		string[] text = new string[3];
		for(int i = 0; i < text.Length; i++)
		{
			text[i] = string.Empty;
		}

		message = message.Replace ("\\n", "\n"); // エスケープシーケンス\n の置換

		char[] separatorChar = { '\n' };
		string[] tmpArray = new string[3];
		if(message.Contains ("\n"))
		{
			tmpArray = message.Split(separatorChar);
		}
		else
		{
			tmpArray [0] = message;
		}
		
		for(int i = 0; i < tmpArray.Length && i < text.Length; i++)
		{
			if(string.IsNullOrEmpty (tmpArray[i]))
			{
				text[i] = string.Empty;
			}
			else
			{
				text[i] = tmpArray[i];
			}
		}

		return text;
	}

	/// <summary>
	/// ガチャの装飾のテクスチャを差し替えるメソッド.
	/// </summary>
	/// <param name="fieldType">フィールドのレアリティ</param>
	/// <param name="gachaField">ガチャ画面フィールド.</param>
	/// <param name="onFinished">taxtureのロードが終わった段階で呼ぶ処理.</param>
	public static void SetGachaFieldImg(RenditionFieldType fieldType, GachaField gachaField, Action onFinished = null)
	{
		string[] fileNames = new string[(int)GachaFieldPath.MAX];
		fileNames[(int)GachaFieldPath.bg1]				= OutGameConst.renditionFieldName_bg1;
		fileNames[(int)GachaFieldPath.bg6]				= OutGameConst.renditionFieldName_bg6;
		fileNames[(int)GachaFieldPath.texture_01]		= OutGameConst.renditionFieldName_texture_01;
		fileNames[(int)GachaFieldPath.tourou_texture]	= OutGameConst.renditionFieldName_tourou_texture;

		string typeName = string.Empty;
		if(fieldType == RenditionFieldType.GOLD)
		{
			typeName = OutGameConst.RenditionGold;
		}
		else if(fieldType == RenditionFieldType.COPPER)
		{
			typeName = OutGameConst.RenditionCopper;
		}
		else
		{
			new BaseDebug ().LogErrorFormat ("タイプが異常です!! type{0}", fieldType);
			return;
		}
		
		GachaLoadImageCount = 0;

		LoadGachaFieldImage (typeName, fileNames, GachaLoadImageCount, gachaField, onFinished);
	}

	public static void SetGachaFieldImg(RenditionFieldType fieldType, GachaEventField gachaEventField, Action onFinished = null)
	{
		string[] fileNames = new string[(int)GachaFieldPath.MAX];
		fileNames[(int)GachaFieldPath.bg1]				= OutGameConst.renditionFieldName_bg1;
		fileNames[(int)GachaFieldPath.bg6]				= OutGameConst.renditionFieldName_bg6;
		fileNames[(int)GachaFieldPath.texture_01]		= OutGameConst.renditionFieldName_texture_01;
		fileNames[(int)GachaFieldPath.tourou_texture]	= OutGameConst.renditionFieldName_tourou_texture;
		
		string typeName = string.Empty;
		if (fieldType == RenditionFieldType.EVENT)
		{
			typeName = OutGameConst.RenditionEvent;
		}
		else
		{
			new BaseDebug().LogErrorFormat("イベントタイプではありません!! type{0}", fieldType);
			return;
		}

		GachaLoadImageCount = 0;
		LoadGachaFieldImage(typeName, fileNames, GachaLoadImageCount, gachaEventField, onFinished);
	}

	/// <summary>
	/// ガチャのテクスチャをローカルファイルから読み込んでテクスチャに貼り付けます.
	/// </summary>
	private static void LoadGachaFieldImage(string fieldTypeName, string[] fileNames, int index, GachaField gachaField, Action onFinished = null)
	{
		ResourceUtil.LoadRenditionFieldImage(fieldTypeName, fileNames[index], 
		                                     (tex) => 
		{
			m_GachaFieldTextures[index] = tex;
			if(index + 1 < fileNames.Length)
			{
				index++;
				LoadGachaFieldImage(fieldTypeName, fileNames, index, gachaField, onFinished);
			}
			else
			{
				gachaField.SetFieldTexture(
					m_GachaFieldTextures[(int)GachaFieldPath.bg1], m_GachaFieldTextures[(int)GachaFieldPath.bg1],
					m_GachaFieldTextures[(int)GachaFieldPath.texture_01], 
					m_GachaFieldTextures[(int)GachaFieldPath.bg6],
					m_GachaFieldTextures[(int)GachaFieldPath.tourou_texture], 
					m_GachaFieldTextures[(int)GachaFieldPath.tourou_texture], 
					m_GachaFieldTextures[(int)GachaFieldPath.texture_01], 
					m_GachaFieldTextures[(int)GachaFieldPath.texture_01]);

				if(onFinished != null)
				{
					onFinished();
				}
			}
		});
	}

	private static void LoadGachaFieldImage(string fieldTypeName, string[] fileNames, int index, GachaEventField gachaEventField, Action onFinished = null)
	{
		ResourceUtil.LoadRenditionFieldImage(fieldTypeName, fileNames[index], 
		                                     (tex) => 
		                                     {
			m_GachaFieldTextures[index] = tex;
			if(index + 1 < fileNames.Length)
			{
				index++;
				LoadGachaFieldImage(fieldTypeName, fileNames, index, gachaEventField, onFinished);
			}
			else
			{
				gachaEventField.SetFieldTexture(
					m_GachaFieldTextures[(int)GachaFieldPath.bg1],
					m_GachaFieldTextures[(int)GachaFieldPath.bg6],
					m_GachaFieldTextures[(int)GachaFieldPath.texture_01], 
					m_GachaFieldTextures[(int)GachaFieldPath.tourou_texture]);
				
				if(onFinished != null)
				{
					onFinished();
				}
			}
		});
	}

	//! ガチャフィールドの読み込む順番.
	public enum GachaFieldPath : int
	{
		bg1,
		bg6,
		texture_01,
		tourou_texture,

		MAX,
	}
	private static int GachaLoadImageCount = 0;
	private static Texture2D[] m_GachaFieldTextures = new Texture2D[(int)GachaFieldPath.MAX];

	/// <summary>
	/// 現在レベルがレベルMAXかどうか
	/// </summary>
	/// <param name="expTable">キャラのレベルテーブル.</param>
	public static bool IsLevelMax(List<long> expTable)
	{
		return (expTable.Count <= 1);
	}

	/// <summary>
	/// 現在のパーセンテージを%表示で取得.
	/// </summary>
	/// <param name="expTable">キャラのレベルテーブル.</param>
	/// <param name="expBefore">変動前の経験値.</param>
	public static float GetExpFromValue(List<long> expTable, long expBefore)
	{
		//レベルマックスの場合はパーセンテージは100(%)
		if(IsLevelMax(expTable))
		{
			return 1.0f;
		}

		float next = expTable[1] - expTable[0];
		float par = expBefore - expTable[0];

		return (par / next);
	}

	/// <summary>
	/// 変動後のパーセンテージを%表示で取得.
	/// </summary>
	/// <param name="expTable">Exp table.</param>
	/// <param name="levelAfter">level変動後のレベル.</param>
	/// <param name="levelBefore">level変動前のレベル.</param>
	/// <param name="expAfter">変動後の経験値.</param>
	public static float GetExpToValue(List<long> expTable, int levelAfter, int levelBefore, long expAfter)
	{
		//レベルマックスの場合はパーセンテージは100(%)
		if(IsLevelMax(expTable))
		{
			return 1.0f;
		}

		int expCnt = expTable.Count;
		int lvSa = levelAfter - levelBefore;
		float next = expTable[expCnt - 1] - expTable[expCnt - 2];
		float par = (expAfter - expTable[expCnt - 2]);
		float ret = lvSa + (par / next);
		return ret;
	}

	/// <summary>
	/// 名前テキストの大きさをセットする.
	/// </summary>
	/// <param name="targetText">対象のテキスト</param>
	/// <param name="name">名前</param>
	public static void AdjustNameText(Text targetText, string name)
	{
		//パーティーコストが消えたので、名前部分の縦位置のデフォルトを調整
		Vector2 pos = Vector2.zero;
		int strlen = name.Length;
		int fontSize = 20;
		
		if (strlen <= 7)
		{
			fontSize = 20;
			pos.y = 0.5f;
		}
		else if (strlen == 8)
		{
			fontSize = 19;
		}
		else if (strlen == 9)
		{
			fontSize = 16;
		}
		else if (strlen >= 10)
		{
			fontSize = 14;
			pos.y = -1.0f;
		}
		
		targetText.fontSize = fontSize;
		targetText.text = name;
		pos.y = 0.5f;

		//フォントサイズ調整
		if (targetText.text.Length < 10)
		{
			targetText.fontSize = 20;
		}
		else
		{
			targetText.fontSize = 15;
		}

		targetText.supportRichText = false; // ※ 半角スペースを固定値挿入できなくなりましたが、名前なので大丈夫です。
		targetText.resizeTextForBestFit = true;
		targetText.resizeTextMinSize = 10;
		targetText.resizeTextMaxSize = 40; // 20 だと小さすぎる

		targetText.rectTransform.anchoredPosition = pos;
	}

	/// <summary>
	/// 引数キーが入る配列の中から一つ取る
	/// </summary>
	/// <param name="keys">文字列キー.</param>
	public static string GetRandomKeys(string[] keys)
	{
		int rnd = UnityEngine.Random.Range (0, keys.Length);
		return keys[rnd];
	}

	/// <summary>
	/// accessory_uqid の降順 -> 取得日時順でソートする
	/// </summary>
	public static int DescendingSortAccessoryKindID(AccessoryVO a, AccessoryVO b)
	{
		if (b.accessory_uqid == a.accessory_uqid)
		{
			// accessory_uqidが同じ場合は取得日時でソートする
			return SortAccessoryKind_GetTime(a, b);
		}
		return b.accessory_uqid.CompareTo(a.accessory_uqid);
	}

	/// <summary>
	/// データソート.
	/// </summary>
	public static int SortAccessoryKindID(AccessoryVO a, AccessoryVO b)
	{
		if (b.accessory_uqid == a.accessory_uqid)
		{
			// accessory_uqidが同じ場合は取得日時でソートする
			return SortAccessoryKind_GetTime(a, b);
		}
		
		return a.accessory_uqid.CompareTo(b.accessory_uqid);
	}
	
	/// <summary>
	/// データソート.
	/// </summary>
	public static int SortAccessoryKind_GetTime(AccessoryVO a, AccessoryVO b)
	{
		return b.get_time.CompareTo(a.get_time);
	}

	/// <summary>
	/// データソート.
	/// </summary>
	public static int SortAccessoryKindPower(AccessoryVO a, AccessoryVO b)
	{
		if (b.current_power - a.current_power == 0)
		{
			if(b.m_accessory_mast_VO.rarity - a.m_accessory_mast_VO.rarity == 0)
			{
				//個別IDの新しい順で並び替え
				return SortAccessoryKind_GetTime(a, b);
			}
			return (int)(b.m_accessory_mast_VO.rarity - a.m_accessory_mast_VO.rarity);
		}
		return b.current_power - a.current_power;
	}

	/// <summary>
	/// アクセサリ装備ソート.
	/// </summary>
	public static int SortAccessoryKindPowerEquip(AccessoryVO a, AccessoryVO b)
	{
		if (b.current_attack - a.current_attack == 0)
		{
			//個別IDの新しい順で並び替え
			return SortAccessoryKind_GetTime(a, b);
		}
		return b.current_attack - a.current_attack;
	}

	/// <summary>
	/// アクセサリ装備ソート（オート装備用）.
	/// </summary>
	public static int SortAccessoryKindPowerEquipForAutoEquip(AccessoryVO a, AccessoryVO b)
	{
		// 現在のアタックを取得
		float aPower = a.current_attack;
		float bPower = b.current_attack;

		// 属性一致で攻撃力が0より大きいなら倍率をかける
		if (a.element == SVO.on_view_chara.element && aPower > 0f)
		{
			aPower *= SVO.on_view_chara.GetAccessoryElementBonus(ParamType.Attack);
		}
		if (b.element == SVO.on_view_chara.element && bPower > 0f)
		{
			bPower *= SVO.on_view_chara.GetAccessoryElementBonus(ParamType.Attack);
		}

		// 攻撃力を比較する
		int value = (int)(bPower - aPower);
		if (value == 0)
		{
			//個別IDの新しい順で並び替え
			return SortAccessoryKind_GetTime(a, b);
		}

		return value;
	}

	/// <summary>
	/// アクセサリーをレアリティで並び変える.
	/// </summary>
	public static int SortAccessoryKindRarity(AccessoryVO a, AccessoryVO b)
	{
		if (b.m_accessory_mast_VO.rarity - a.m_accessory_mast_VO.rarity == 0)
		{
			//個別IDの新しい順で並び替え
			return SortAccessoryKind_GetTime(a, b);
		}
		return (int)(b.m_accessory_mast_VO.rarity - a.m_accessory_mast_VO.rarity);
	}

	/// <summary>
	/// コルーチンで、指定秒間待機する処理
	/// </summary>
	/// <returns>The wait time.</returns>
	/// <param name="waitTime">待機する秒数.</param>
	/// <param name="onFinished">終了時の処理.</param>
	public static IEnumerator CoWaitTime(float waitTime, Action onFinished)
	{
		yield return new WaitForSeconds(waitTime);
		onFinished();
	}

	// 報酬の名前を返す
	public static string GetRewardItemName (string iRewardType, string iRewardID)
	{
		if (iRewardType == OutGameConst.rewardtype_chara) {
			chara_mast_VO vo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id (iRewardID);
			return vo.chara_name;
		} else if (iRewardType == OutGameConst.rewardtype_accessory) {
			accessory_mast_VO vo = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id (iRewardID);
			return vo.accessory_name;
		} else if (iRewardType == OutGameConst.rewardtype_item) {
			item_mast_VO vo = item_mast_Proxy.GetItemMasterFromID (iRewardID);
			return vo.name;
		} else {
			return string.Empty;
		}

	}

	/// <summary>
	/// 表示キャラの好感度状態を更新する.
	/// </summary>
	public static void ChanegOnViewCharaTrustState()
	{
		CharaVO findChara = SVO.chara_list.GetCharaVOByCharaId (SVO.on_view_chara.chara_id);
		
		if (findChara == null)
		{
			return;
		}

		if (findChara.trust_level >= OutGameConst.characterTrustStatusLike && findChara.trust_level < OutGameConst.characterTrustStatusLove)	
		{
			findChara.trust_state = 2;
		}
		else if (findChara.trust_level >= OutGameConst.characterTrustStatusLove)
		{
			findChara.trust_state = 3;
		}
		else
		{
			findChara.trust_state = 1;
		}


		if (SVO.on_view_chara != null && findChara.chara_id == SVO.on_view_chara.chara_id)
		{
			SVO.on_view_chara.trust_state = findChara.trust_state;
		}
	}

	/// <summary>
	/// フィールドミニキャラをUIミニキャラ表示に変更
	/// </summary>
	/// <param name="miniChara">フィールド上のミニキャラいじる.</param>
	public static void SetMiniCharaForUI(GameObject miniChara)
	{
		miniChara.layer = LayerMask.NameToLayer ("UI");
		MeshRenderer meshRenderer = miniChara.GetComponent<MeshRenderer> ();
		
		//MeshRendererにキャラがいた場合に処理を行う（アイコン用ピクセルの対策）
		if (meshRenderer != null)
		{
			meshRenderer.sortingOrder = -1; //画角外に行かないように対策
		}
	}

	/// <summary>
	/// Apiが呼ばれないように止める
	/// </summary>
	public static void OffIncrementalCallApi()
	{
		//インゲームで呼ばれるので止める
		SVO.m_CallAccessoryProxyList = false;
		SVO.m_CallCharaProxyList = false;
		SVO.m_CallItemBoxProxyList = false;
		SVO.m_CallPartyProxyList = false;
	}

	public static bool IsAddDifficultyName(string event_type, QuestVO vo)
	{
		if (SVO.m_DifficultyStrings == null || SVO.m_DifficultyStrings.Length <= 0) return false;

		if (SVO.m_DifficultyStrings[0].IsNullOrNullStringOrEmpty ()) {
			for (int i = 1; i <= 5; ++i) {
				SVO.m_DifficultyStrings [i - 1] = text_mast_Proxy.Get_string (string.Format ("QUEST_DIFFICULTY_{0}", i));
			}
		}

		if (event_type == "S" ||
		    event_type == "C" ||
		    event_type == "E3" ||
		    event_type == "E4" ||
		    (event_type == "E1" && vo.IsFreeBossQuest()))
		{
			if (vo.difficulty > 0 && vo.difficulty <= SVO.m_DifficultyStrings.Length)
				return true;
		}

		return false;
	}

	public static bool IsClearedQuestWithADV(string chapterId, string questId, int partNo)
	{
		// 本編かイベントのどちらかでクリアしていたらtrue返す
		if (SVO.main_quests != null && partNo > 0)
		{
			List<QuestListVO> main_quest_part_list = SVO.main_quests.Find(x => x.part_no == partNo).quests;
			for (int i = 0; i < main_quest_part_list.Count; i++)
			{
				if(main_quest_part_list[i].chapter_id == SVO.battle_quest.chapter_id && main_quest_part_list[i].IsClearedEvenOne())
				{
					return true;
				}
			}
		}
		
		if (SVO.event_chapters != null)
		{
			for (int i = 0; i < SVO.event_chapters.Count; i++)
			{
				if (SVO.event_chapters[i].IsExistQuestListByChapterId (chapterId))
				{
					QuestListVO questListVO = SVO.event_chapters[i].GetQuestListVOByChapterId (chapterId);
					if (questListVO.IsClearedEvenOne ())
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public static Texture2D GetTexture2DPlaneForWebImage(byte[] bytes)
	{
		Texture2D tex = new Texture2D(0, 0, TextureFormat.RGBA32, false); // webからもらった画像はRGBA32で読み込む
		tex.LoadImage(bytes);
		tex.wrapMode = TextureWrapMode.Clamp;// 引き延ばして表示
		tex.filterMode = FilterMode.Bilinear; // 画像を引き延ばすため変なボケにならない設定
		return tex;
	}

	/// <summary>
	/// プレイヤーデータを再度取る場合に呼ぶと使われているPlayerPrefsは消される.
	/// </summary>
	public static void DeletePlayerPrefs()
	{
		PlayerPrefs.DeleteKey(OutGameConst.charasortvo_info_pprefs_key);
		PlayerPrefs.DeleteKey(OutGameConst.charasortvo_party_pprefs_key);
		PlayerPrefs.DeleteKey(OutGameConst.charasortvo_request_pprefs_key);
		PlayerPrefs.DeleteKey(OutGameConst.followsortvo_follow_pprefs_key);
		PlayerPrefs.DeleteKey(OutGameConst.followsortvo_search_pprefs_key);
		PlayerPrefs.DeleteKey("NewCharaIds");
		PlayerPrefs.DeleteKey("NewAccessoryIds");
		PlayerPrefs.DeleteKey(OutGameConst.OldKnownUniqueIdsKey);
		PlayerPrefs.DeleteKey(OutGameConst.NewKnownUniqueIdsKey);
		PlayerPrefs.DeleteKey("NewItemIds");
		PlayerPrefs.DeleteKey("NewExchangerItemIds");
		PlayerPrefs.DeleteKey("AccessorySort_List_S");
		PlayerPrefs.DeleteKey("AccessorySort_List_E");
		PlayerPrefs.DeleteKey("AccessorySort_PowerUp_E");
		PlayerPrefs.DeleteKey("AccessorySort_PowerUp_S");
		PlayerPrefs.DeleteKey("AccessorySort_LimitOver_E");
		PlayerPrefs.DeleteKey("AccessorySort_LimitOver_S");
		PlayerPrefs.DeleteKey("AccessorySort_Sell_E");
		PlayerPrefs.DeleteKey("AccessorySort_Sell_S");
		PlayerPrefs.DeleteKey("AccessorySort_MaterialPowerUp_E");
		PlayerPrefs.DeleteKey("AccessorySort_MaterialPowerUp_S");
		PlayerPrefs.DeleteKey("AccessorySort_MaterialLimitOver_E");
		PlayerPrefs.DeleteKey("AccessorySort_MaterialLimitOver_S");
		PlayerPrefs.DeleteKey("sakasho_user_token2");
		PlayerPrefs.DeleteKey("uuid2");
		PlayerPrefs.DeleteKey("salt2");
		PlayerPrefs.DeleteKey("sakasho_user_token3");
		PlayerPrefs.DeleteKey("uuid3");
		PlayerPrefs.DeleteKey("salt3");
		PlayerPrefs.DeleteKey("sakasho_user_token4");
		PlayerPrefs.DeleteKey("uuid4");
		PlayerPrefs.DeleteKey("salt4");
		PlayerPrefs.DeleteKey("sakasho_user_token5");
		PlayerPrefs.DeleteKey("uuid5");
		PlayerPrefs.DeleteKey("salt5");
		PlayerPrefs.DeleteKey("sakasho_user_tokenDev3");
		PlayerPrefs.DeleteKey("uuidDev3");
		PlayerPrefs.DeleteKey("saltDev3");
		PlayerPrefs.DeleteKey("sakasho_user_tokenDev4");
		PlayerPrefs.DeleteKey("uuidDev4");
		PlayerPrefs.DeleteKey("saltDev4");
		PlayerPrefs.DeleteKey("sakasho_user_token6");
		PlayerPrefs.DeleteKey("uuid6");
		PlayerPrefs.DeleteKey("salt6");
		PlayerPrefs.DeleteKey("sakasho_user_token7");
		PlayerPrefs.DeleteKey("uuid7");
		PlayerPrefs.DeleteKey("salt7");
		PlayerPrefs.DeleteKey("sakasho_user_token8");
		PlayerPrefs.DeleteKey("uuid8");
		PlayerPrefs.DeleteKey("salt8");
		PlayerPrefs.DeleteKey("sakasho_user_token9");
		PlayerPrefs.DeleteKey("uuid9");
		PlayerPrefs.DeleteKey("salt9");
		PlayerPrefs.DeleteKey("sakasho_user_token10");
		PlayerPrefs.DeleteKey("uuid10");
		PlayerPrefs.DeleteKey("salt10");
		PlayerPrefs.DeleteKey("sakasho_user_tokenAsia");
		PlayerPrefs.DeleteKey("uuidAsia");
		PlayerPrefs.DeleteKey("saltAsia");
		PlayerPrefs.DeleteKey("sakasho_user_tokenKorea");
		PlayerPrefs.DeleteKey("uuidKorea");
		PlayerPrefs.DeleteKey("saltKorea");
		PlayerPrefs.DeleteKey("sakasho_user_tokenKoreaQA");
		PlayerPrefs.DeleteKey("uuidKoreaQA");
		PlayerPrefs.DeleteKey("saltKoreaQA");
		PlayerPrefs.DeleteKey("sakasho_user_token");
		PlayerPrefs.DeleteKey("uuid");
		PlayerPrefs.DeleteKey("salt");
		PlayerPrefs.DeleteKey("DailyLogin");
		PlayerPrefs.DeleteKey("DailyLoginPlayFatigueEvent");
		PlayerPrefs.DeleteKey("DailyLoginPlayLeftEvent");
		PlayerPrefs.DeleteKey("DailyLoginFirst");
		PlayerPrefs.DeleteKey(OutGameConst.keySaveUserId);
		PlayerPrefs.DeleteKey(OutGameConst.ownCharaIds);
		PlayerPrefs.DeleteKey(OutGameConst.titleImageCostumeId);
		PlayerPrefs.DeleteKey(OutGameConst.keySpecialCharaChangeHelpDialogOpend);
		PlayerPrefs.DeleteKey(OutGameConst.special_sheet_opened_charaIds_pprefs_key);
		PlayerPrefs.DeleteKey("SETTING_EMOTE_ANIMATION_SWITCH");
		PlayerPrefs.DeleteKey("SETTING_ACCELEROMETER_SHAKE_SWITCH");
		PlayerPrefs.DeleteKey("SETTING_ADV_EVENT_SWITCH");
		PlayerPrefs.DeleteKey("SETTING_PUSH_NOTIFICATION_SWITCH");
		PlayerPrefs.DeleteKey(OutGameConst.key_LastLoginMonth);
		PlayerPrefs.DeleteKey("RenditionPlayedRequestNOs");
		PlayerPrefs.DeleteKey (OutGameConst.key_QuestRecordDatas);
		PlayerPrefs.DeleteKey (OutGameConst.key_GotRewardListDatas);
		PlayerPrefs.DeleteKey (OutGameConst.key_ClearAllQuest);
		PlayerPrefs.DeleteKey (OutGameConst.key_SaveJumpQuestInfo);
		PlayerPrefs.DeleteKey (OutGameConst.key_SaveQuestPageHierarchy);
		PlayerPrefs.DeleteKey (OutGameConst.key_SaveQuestPageOpenEventIds);
		PlayerPrefs.DeleteKey (OutGameConst.myPageShowReviewKey);
		PlayerPrefs.DeleteKey (OutGameConst.key_ViewedBoxGachaIds);
		PlayerPrefs.DeleteKey (OutGameConst.key_ViewedNotBoxGachaIds);
		PlayerPrefs.DeleteKey (OutGameConst.key_CompleteTwitterLinkMission);
		PlayerPrefs.DeleteKey (OutGameConst.key_CompleteLineLinkMission);
		PlayerPrefs.DeleteKey (OutGameConst.advAutoModeKey);
		PlayerPrefs.DeleteKey (OutGameConst.key_DrawedLineLinkWarningDialog);
		PlayerPrefs.DeleteKey ("ViewedEventIds");
		PlayerPrefs.DeleteKey (OutGameConst.key_GpgsIsAutologinSkip);
		PlayerPrefs.DeleteKey (OutGameConst.key_ViewContinualBattleRoomAllClearDialog);
		PlayerPrefs.DeleteKey (OutGameConst.key_FinishedCharacterInfoTutorialTips);
		PlayerPrefs.DeleteKey (OutGameConst.key_TakeoverDeviatedId);
		PlayerPrefs.DeleteKey (OutGameConst.key_TakeoverDeviatedIdForAppName);
		PlayerPrefs.DeleteKey (OutGameConst.finishedLibraryMovieDownload);
		PlayerPrefs.DeleteKey (OutGameConst.key_SettingDamageSize); //ダメージ表示サイズの保存設定.
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// どのタイミングでファイルを削除してしまうか.
	/// 月が変わったら削除する
	/// </summary>
	public static bool IsDeleteFileToTime(int month)
	{
		int nowMonth = TimeUtil.GetNowDateTimeForSv().Month;
		return nowMonth != month;
	}

	/// <summary>
	/// ファイル名のみ取り出す
	/// 例　.../const_vars.py
	/// 戻り値 const_vars.bytes
	/// </summary>
	public static string GetFileName(string url)
	{
		string[] spls = url.Split ('/');
		string[] pys = spls[spls.Length - 1].Split ('.');
		string retStr = pys[0] + ".bytes";
		return retStr;
	}

	/// <summary>
	/// ローカルサーバーファイルを保存するため処理
	/// </summary>
	public static LocalServerAssetData.LocalServerAssetSmallData[] SaveServerLocalData(List<LocalServerAssetData.LocalServerAssetSmallData> dataList, LocalServerAssetData.LocalServerAssetSmallData[] mergeArray)
	{
		//mandataを再生成後にローカルファイルに保存する処理
		List<LocalServerAssetData.LocalServerAssetSmallData> tmpSmallDataList = new List<LocalServerAssetData.LocalServerAssetSmallData>();
		for (int i = 0;  i < dataList.Count; i++)
		{
			string id = dataList[i].id;
			string fileName = dataList[i].fileName;
			long time = dataList[i].lastUpdateTime;
			tmpSmallDataList.Add(new LocalServerAssetData.LocalServerAssetSmallData(id, fileName, time));
		}

		for (int i = 0; i < mergeArray.Length; i++)
		{
			bool isContain = false;

			for (int j = 0; j < tmpSmallDataList.Count; j++)
			{
				if (mergeArray[i].id == tmpSmallDataList[j].id)
				{
					isContain = true;
					break;
				}
			}

			if(!isContain)
			{
				string id = mergeArray[i].id;
				string fileName = mergeArray[i].fileName;
				long time = mergeArray[i].lastUpdateTime;
				tmpSmallDataList.Add(new LocalServerAssetData.LocalServerAssetSmallData(id, fileName, time));
			}
		}

		var compareArray = tmpSmallDataList.ToArray ();
		return compareArray;
	}

	/// <summary>
	/// 推奨火力の取得(各難易度による計算)
	/// </summary>
	public static uint GetRecommendedForce(QuestVO a_QuestVO, string a_EventType)
	{
		if (!a_QuestVO.m_battle_quest_dificality_VO.recommended_force_automated)
		{
			// 固定
			if (a_EventType == "E5" && a_QuestVO.m_battle_quest_dificality_VO.limit_add_lv_clear_cnt <= 0)
			{
				// レベルキャップ解除進化素材取得の制限なしクエスト補正付き
				return Math.Min(game_const_mast_Proxy.Get_uint("LV_UP_EVENT_RECOMMENDED_FORCE_LIMIT"), (uint)((long)a_QuestVO.m_battle_quest_dificality_VO.recommended_force + (long)a_QuestVO.m_battle_quest_dificality_VO.add_round_recommended_force * a_QuestVO.clear_cnt));
			}
			// 通常の固定のクエストスコア
			return a_QuestVO.m_battle_quest_dificality_VO.recommended_force + (a_QuestVO.m_battle_quest_dificality_VO.add_round_recommended_force * (uint)a_QuestVO.AddLvClearCnt);
		}
		else
		{
			// 自動計算
			int lv = (int)a_QuestVO.m_battle_quest_dificality_VO.recommended_level;
			int diff = a_QuestVO.difficulty;
			// フリーボス以外のボス難易度は一部イベントで難易度2として計算する
			if (diff == 3 && !a_QuestVO.IsFreeBossQuest())
			{
				if (a_EventType == "E1" ||
				    a_EventType == "E2")
				{
					diff = 2;
				}
			}

			if (!recommended_force_mast_Proxy.mfIsLoadFinish()) recommended_force_mast_Proxy.mfLoadAsync();
			List<recommended_force_mast_VO> vo = recommended_force_mast_Proxy.GetRecommendedForceMasterFromDificality(diff);

			uint value = 0;
			for (int i = 0; i < vo.Count; ++i)
			{
				int ad = vo[i].attack_default;
				int am = vo[i].attack_max;
				int dd = vo[i].defense_default;
				int dm = vo[i].defense_max;
				int hd = vo[i].hp_default;
				int hm = vo[i].hp_max;
				string agi = vo[i].attack_growth_id;
				string dgi = vo[i].defense_growth_id;
				string hgi = vo[i].hp_growth_id;
				int correction = vo[i].correction;
				value += (uint)GrowthUtil.CalcParamByGrowthId(ad, am, agi, lv);
				value += (uint)GrowthUtil.CalcParamByGrowthId(dd, dm, dgi, lv);
				value += (uint)GrowthUtil.CalcParamByGrowthId(hd, hm, hgi, lv);
				value += (uint)correction;
			}
			return value;
		}
	}

	public static long GetDispCopperCoin(long copperNum)
	{
		// 表示は 9 桁でカンストさせる
		if (copperNum >= 999999999L)
		{
			return 999999999L;
		}
		else
		{
			return copperNum;
		}
	}

	public enum SecureCheckScene
	{
		TITLE = 0,
		MYPAGE,
		BATTLE,
		GACHA,
	};

	/// <summary>
	/// 終了演出の前にチェックする.
	/// </summary>
	public static bool SecureApplicationQuitCheck(OutGameUtility.SecureCheckScene a_scene)
	{
		bool isRooted = false;

		// 署名検証
		if (CheckSignature (a_scene))
		{
			isRooted = true;;
		}

		// まだ端末判定が行われていない場合はチェックサムも検証する.
		if (!isRooted && SecureCheck (a_scene, true))
		{
			isRooted = true;
		}

		// iOSフラグが立っていた場合は判定しない.
		if (SVO.common_defines.apple_flag)
		{
			isRooted = false;
		}
		
		return isRooted;
	}

	/// <summary>
	/// 署名検証を行う
	/// </summary>
	public static bool CheckSignature(OutGameUtility.SecureCheckScene a_scene)
	{
		bool isUsingLibrary = false;

		#if UNITY_ANDROID
		if (CheckSignature_Android ())
		{
			isUsingLibrary = true;
		}
		#elif UNITY_IPHONE
		// iOSは署名検証は行わない
		#endif

		if (SVO.m_DebugMode_SecureLib == SVO.SecureLibDebugMode.SIGNATURE)
		{
			isUsingLibrary = true;
		}
		if (isUsingLibrary)
		{
			// 該当シーンのログを記録
			string sceneType = Enum.GetName (typeof(OutGameUtility.SecureCheckScene), a_scene);
			string hlog = string.Format ("SL_SIGNATURE_CHECKED_{0}", sceneType);
			SA.m_HadoopLogManager.AddQuick (hlog);
			new BaseDebug().LogWarning (hlog);
		}
		return isUsingLibrary;
	}
	
	#region Android

	/// <summary>
	/// 署名検証を行う
	/// </summary>
	public static bool CheckSignature_Android()
	{
		string signature = null;
		
	#if UNITY_ANDROID
		signature = SecureLibAPI.getSignature();
	#endif

		SVO.m_Signature_SecureLib = signature;

		List<string> listStrSignature = SVO.GetSignatures ();
		if(listStrSignature.Count == 0)
		{
			return false;
		}
		for (int i = 0; i < listStrSignature.Count; ++i)
		{
			if (string.IsNullOrEmpty (listStrSignature [i]))
			{
				// この配列が空の場合は署名検査をしない.
				// 何も返さずfalse.
				return false;
			}
			// 一致すれば正常
			if (listStrSignature [i].Equals (signature))
			{
				return false;
			}
		}
		return true;
	}

	#endregion
	
	#region iOS

	/// <summary>
	/// iOS用チェックサムチェック.
	/// </summary>
	public static bool CheckDigest_iOS(string localDigest)
	{
		List<string> listStrDigest = SVO.GetDigest ();
		if (listStrDigest.Count == 0)
		{
			return false;
		}
		// チェックサムチェック(一致しなかったらエラー通知する)
		for (int i = 0; i < listStrDigest.Count; ++i)
		{
			if (string.IsNullOrEmpty (listStrDigest [i]))
			{
				// この配列が空の場合はチェックサム検査をしない.
				// 何も返さずfalse.
				return false;
			}
			if (listStrDigest [i].Equals (localDigest))
			{
				return false;
			}
		}
		return true;
	}

	#endregion

	/// <summary>
	/// チェックサム検証をしその他の確認をしながらログを記録する.
	/// </summary>
	/// <param name="a_scene">場所.</param>
	public static bool SecureCheck(OutGameUtility.SecureCheckScene a_scene, bool isQuickLog = false)
	{
		bool isUsingLibrary = false;
		// チェックサム検証
		string hashDigest = SecureLibAPI.getCodeDigest();
		List<string> listStrDigest = SVO.GetDigest ();
		string hlog = "";
		string sceneType = Enum.GetName (typeof(OutGameUtility.SecureCheckScene), a_scene);
		if (((listStrDigest.Count > 0) && SecureLibAPI.checkCodeDigest(listStrDigest[0])) || SVO.m_DebugMode_SecureLib == SVO.SecureLibDebugMode.DIGEST)
		{
			// チェックサム検証エラー
			// 該当シーンのログを記録
			hlog = string.Format ("SL_DIGEST_CHECKED_{0}", sceneType);
			if (isQuickLog)
			{
				SA.m_HadoopLogManager.AddQuick (hlog);
			}
			else
			{
				SA.m_HadoopLogManager.Add(hlog);
			}
			new BaseDebug().LogWarning (hlog);

			isUsingLibrary = true;
		}
		// Java側でデバッガ起動検査(Androidのみ)
		if(SecureLibAPI.isDebuggerAttachedJava() || SVO.m_DebugMode_SecureLib == SVO.SecureLibDebugMode.DEBUGGER_AND)
		{
			// 該当シーンのログを記録
			hlog = string.Format("SL_DEBUGGER_ATTACHED_{0}", sceneType);
			SA.m_HadoopLogManager.Add(hlog);
			new BaseDebug().LogWarning (hlog);
		}
		// ネイティブ側でデバッガ起動検査(iOSのみ)
		if(SecureLibAPI.isDebuggerAttachedNative()|| SVO.m_DebugMode_SecureLib == SVO.SecureLibDebugMode.DEBUGGER_IOS)
		{
			// 該当シーンのログを記録
			hlog = string.Format("SL_DEBUGGER_ATTACHED_{0}", sceneType);
			SA.m_HadoopLogManager.Add(hlog);
			new BaseDebug().LogWarning (hlog);
		}
		// エミュレータ検査
		if(SecureLibAPI.isEmulator() || SVO.m_DebugMode_SecureLib == SVO.SecureLibDebugMode.EMULATER)
		{
			// 該当シーンのログを記録
			hlog = string.Format("SL_EMULATOR_RUN_{0}", sceneType);
			SA.m_HadoopLogManager.Add(hlog);
			new BaseDebug().LogWarning (hlog);
		}
		return isUsingLibrary;
	}

	public static bool isHappyboxByItemId(string item_id)
	{
		string id = item_id.Substring( 2 );
		int num = int.Parse (id);
		if (num >= OutGameConst.happybox_itemid_range [0] &&
		    num <= OutGameConst.happybox_itemid_range [1]) {
			return true;
		}
		return false;
	}
	
	public static string getHappyboxItemId(string goods_id)
	{
		string id = goods_id.Substring( 2 );
		string path = string.Format("{0}{1}", SVO.common_defines.campaign_shop_item_icon, id);
		return path;
	}

	public static string getHappyboxWebSKey(string goods_id)
	{
		string id = goods_id.Substring( 2 );
		string skey = string.Format("{0}{1}", SVO.common_defines.campaign_shop_web_skey, id);
		return skey;
	}

	public static bool IsDisplayCharaInfo(string charaInfoStr)
	{
		return !charaInfoStr.Equals ("<non-display>");
	}

	/// <summary>
	/// キャラごとの表示されるミニキャラの位置Yを指定値分ずらして返す.
	/// </summary>
	/// <returns>y offset.</returns>
	/// <param name="chara_id">Chara identifier.</param>
	/// <param name="sceneSize">Scene size.</param>
	public static float GetMiniCharaOffsetY(string chara_id, float sceneSize)
	{
		chara_image_position_mast_VO vo
			= chara_image_position_mast_Proxy.Get_chara_image_position_mast_VO_From_chara_id (chara_id);
		
		if(vo == null)
		{
			return 0f;
		}

		return -vo.mini_chara_position_y * sceneSize;
	}

	/// <summary>
	/// NaviCharaIdの設定を行う関数.
	/// </summary>
	/// <param name="charaId">Navi chara identifier.</param>
	public static void NaviCharaIdConfig(string charaId)
	{
		SVO.m_IsChangedNaviCharaCostume = false;
		if(SVO.user_data.appearanceCharaVoList.Count > 0)
		{	
			for(int i = 0; i < SVO.user_data.appearanceCharaVoList.Count; i++)
			{
				if(SVO.user_data.appearanceCharaVoList[i].chara_id == charaId)
				{
					if(IsTooTimeNaviCharaCostumeoccurrenceTime(SVO.user_data.appearanceCharaVoList[i].occurrence_from)
					   && !IsTooTimeNaviCharaCostumeoccurrenceTime(SVO.user_data.appearanceCharaVoList[i].occurrence_to)
					   && !IsEndNaviCharaCostumeValidationTime(SVO.user_data.appearanceCharaVoList[i].validation_to))
					{
						SVO.on_view_chara.chara_id = SVO.user_data.appearanceCharaVoList[i].e_mote_id;
						SVO.m_IsChangedNaviCharaCostume = true;
						return;
					}
				}
			}
		}
		SVO.on_view_chara.chara_id = charaId;
	}

	/// <summary>
	/// サーバー時間と出現時間を比較し早いか判定する.
	/// </summary>
	/// <param name="occurrenceUnixTime">Occurrence unix time.</param>
	public static bool IsTooTimeNaviCharaCostumeoccurrenceTime(long occurrenceUnixTime)
	{
		DateTime occurrenceTime = TimeUtil.UnixTimeToDateTime(occurrenceUnixTime);
		DateTime serverTime = TimeUtil.UnixTimeToDateTime(SVO.server_time);

		TimeSpan occurrenceTimeSpan = new TimeSpan (occurrenceTime.Hour, occurrenceTime.Minute, occurrenceTime.Second);
		TimeSpan serverTimeSpan = new TimeSpan (serverTime.Hour, serverTime.Minute, serverTime.Second);

		if((occurrenceTimeSpan - serverTimeSpan).TotalMinutes < 0)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// サーバー時間と家に来ているキャラの表示終了時刻を比較して設定された時間を超えたらtrueとする.
	/// </summary>
	/// <param name="validationUnixTime">Validation unix time.</param>
	public static bool IsEndNaviCharaCostumeValidationTime(long validationUnixTime)
	{
		double gameTotalMinute = TimeUtil.GetRemainTimeFromNowTime(validationUnixTime).TotalMinutes;
		if(gameTotalMinute < 0)
		{
			return true;
		}
		
		return false;
	}

	public static bool IsPlayNaveCharaSleepAnimetion()
	{
		float randam = UnityEngine.Random.value;
		if(randam <= OutGameConst.NaviCharaSleepAnimePlayProbability)
		{
			return true;
		}

		return false;
	}
	
	public static float GetNaviCharaLeaveAnimationPlayTime(bool isPlaySleepAnime)
	{
		if(isPlaySleepAnime)
		{
			return OutGameConst.CostumeSleepAnimePlayTime;
		}
		else
		{
			return OutGameConst.LeaveAnimPlayTime;
		}
	}
	
	public static string ChangeFinishedMovieDownload(string key, bool isFinishied)
	{
		string prefsStr1 = PlayerPrefs.GetString (OutGameConst.finishedLibraryMovieDownload);

		if(prefsStr1.IsNullOrNullStringOrEmpty ())
		{
			return null;
		}

		var charas = MiniJSON.Json.Deserialize(prefsStr1) as Dictionary<string, object>;
		
		if(charas.ContainsKey(key))
		{
			charas[key] = isFinishied;
			return MiniJSON.Json.Serialize(charas);
		}
		return null;
	}

	public static string AddFinishedMovieDownload(string key, bool value)
	{
		string prefsStr1 = PlayerPrefs.GetString (OutGameConst.finishedLibraryMovieDownload);
		var charas = MiniJSON.Json.Deserialize (prefsStr1) as Dictionary<string, object>;
		if (charas == null)
		{
			charas = new Dictionary<string, object>();
		}

		charas.Add (key, value);
		return MiniJSON.Json.Serialize (charas);
	}

	public static void SetScreenOrientationAutoRotation(bool bFlag){
		// iOS9でだけrotationに失敗する事への対処として、現在の向きに応じてフラグを立てる順番を変える
		var tmpSrc = Screen.orientation;

		if(bFlag){
			if(tmpSrc == ScreenOrientation.LandscapeRight || tmpSrc == ScreenOrientation.AutoRotation ){
				Screen.autorotateToLandscapeRight = bFlag;
				Screen.autorotateToLandscapeLeft = bFlag;
			}else{
				Screen.autorotateToLandscapeLeft = bFlag;
				Screen.autorotateToLandscapeRight = bFlag;
			}
		}else{
			if(tmpSrc == ScreenOrientation.LandscapeRight || tmpSrc == ScreenOrientation.AutoRotation ){
				Screen.autorotateToLandscapeLeft = bFlag;
				Screen.autorotateToLandscapeRight = bFlag;
			}else{
				Screen.autorotateToLandscapeRight = bFlag;
				Screen.autorotateToLandscapeLeft = bFlag;
			}
		}
	}
}
