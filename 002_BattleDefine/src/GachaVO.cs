using System;
using System.Collections.Generic;

public class GachaVO
{
    /// <summary>
    /// MAX_GACHA_TIMES caps the gold, silver and copper spin counts at 10, and a ticket count above
    /// it adds a second many-spin ticket button; MAX_BOX_GACHA_TIMES caps the ticket spin count at
    /// 100.
    /// </summary>
    private const int MAX_GACHA_TIMES    = 10;
    private const int MAX_BOX_GACHA_TIMES= 100;
    /// <summary>
    /// Values compared with discount_type: normal steps get the extra many-spin ticket buttons,
    /// discount steps load pre-discount prices from the step master, and free steps make
    /// IsFirstPriceZero true.
    /// </summary>
    public static readonly string DISCOUNT_TYPE_NORMAL = "normal";//通常ガチャ
    public static readonly string DISCOUNT_TYPE_FREE = "free";//無料ガチャ
    public static readonly string DISCOUNT_TYPE_DISCOUNT = "discount";//割引ガチャ

    /// <summary>
    /// Default price per currency, supplied by the caller and replacing this initial empty
    /// dictionary; GetGachaPrice, IsDiscountPrice and the copper methods index it directly, so the
    /// currencies they ask for need an entry.
    /// </summary>
    private Dictionary<CurrencyType, int> m_DefaultConsume = new Dictionary<CurrencyType, int>();
    /// <summary>
    /// Step, price and discount fields are read from the response before the step master lookup, so
    /// they stay set even when that lookup fails and the constructor returns early.
    /// </summary>
    public GachaVO ( string a_gacha_control_id, Dictionary<string, object> a_response, Dictionary<CurrencyType, int> a_default_consume )
    {
        m_DefaultConsume = a_default_consume;

        gacha_control_id = a_gacha_control_id;

        step_no             = DictionaryUtil.GetUInt( a_response, "step_no" );
        step_type           = DictionaryUtil.GetString ( a_response, "step_type" );
        discount_type       = DictionaryUtil.GetString( a_response, "discount_type" );

        count_one           = DictionaryUtil.GetUInt ( a_response, "count_1" );
        consume_item_info_one  = DictionaryUtil.GetString ( a_response, "consume_item_info_1" );

        count_n             = DictionaryUtil.GetUInt ( a_response, "count_n" );
        consume_item_info_n    = DictionaryUtil.GetString ( a_response, "consume_item_info_n" );

        // Spin counts come from the weight id strings through GetTimesToWeightId, e.g. 'Ax10'
        // gives 10, and a missing weight id gives 0.
        times_one           = GetTimesToWeightId( DictionaryUtil.GetString ( a_response, "gacha_weight_id_1" ) );
        times_n             = GetTimesToWeightId( DictionaryUtil.GetString ( a_response, "gacha_weight_id_n" ) );

        Dictionary<string, object> discount = DictionaryUtil.GetDictionary( a_response, "discount" );
        // Any discount dictionary in the response marks this as a discount gacha, and
        // GetGachaPrice then tries the discounted prices first.
        isDiscountGacha = false;
        if (discount != null)
        {
            discount_banner_url = DictionaryUtil.GetString(discount, "banner_image_url");
            discount_price_one = DictionaryUtil.GetString (discount, "consume_item_info_1");
            discount_price_n = DictionaryUtil.GetString (discount, "consume_item_info_n");
            discount_begin_dt = DictionaryUtil.GetLong (discount, "begindt");
            discount_end_dt = DictionaryUtil.GetLong (discount, "enddt");
            limit_spin = DictionaryUtil.GetInt (discount, "limit_spin");
            reset_time = DictionaryUtil.GetString (discount, "reset_time");
            isDiscountGacha = true;
        }
            
        gacha_step_mast_VO gacha_step_mast_VO = gacha_step_mast_Proxy.GetGachaStepMasterFromID( gacha_control_id, step_no );

        // With no master record, isFixedGacha, rate_type and step_disp stay false, and image_id,
        // the pre-discount prices and both use item ids stay null.
        if ( gacha_step_mast_VO == null )
        {
            new BaseDebug().LogErrorFormat( "指定のステップ情報が見つかりません id:{0}, step:{1}", gacha_control_id, step_no );
            return;
        }

        //　固定ガチャ探索
        Dictionary<string, object> fixed_data = DictionaryUtil.GetDictionary( a_response, "fixed" );
        isFixedGacha = false;
        if (fixed_data != null)
        {
            k_gacha_term_reset_timing = DictionaryUtil.GetLong (fixed_data, "k_gacha_term_reset_timing");
            k_gacha_max_time = DictionaryUtil.GetInt (fixed_data, "k_gacha_max_time");
            k_gacha_icon_type = DictionaryUtil.GetInt (fixed_data, "k_gacha_icon_type");
            k_count_n = DictionaryUtil.GetUInt ( fixed_data, "k_count_n" );
            k_consume_item_info_n    = DictionaryUtil.GetString ( fixed_data, "k_consume_item_info_n" );
            k_term_times = DictionaryUtil.GetInt ( fixed_data, "k_term_times" );
            k_times_n             = GetTimesToWeightId( DictionaryUtil.GetString ( fixed_data, "k_gacha_weight_id_n" ) );
            k_gacha_icon_type = 1;
            k_discount_item_n = gacha_step_mast_VO.k_discount_item_info_n;
            // A fixed gacha is active while attempts remain or when the maximum is -1; e.g. max 3
            // with 1 used gives 2 > 0 and true, while max 3 with 3 used gives false.
            if (k_gacha_max_time - k_term_times > 0 || k_gacha_max_time == -1)
            {
                isFixedGacha = true;
            }
        }
            
        image_id            = gacha_step_mast_VO.image_id;
        // rate_type is true only when the master value is 0 and step_disp only when it is 1; any
        // other value gives false.
        rate_type           = gacha_step_mast_VO.rate_type == 0;
        step_disp           = gacha_step_mast_VO.step_disp == 1;

        // Pre-discount prices are loaded only for discount steps, and m_NormalGachaPrice and
        // GetDiscountAndManyRollTicketGachaPrice read them.
        if ( IsFirstPriceDiscount() )
        {
            discount_item_info_one = gacha_step_mast_VO.discount_item_info_1;
            discount_item_info_n    = gacha_step_mast_VO.discount_item_info_n;
        }

        use_item_id_one = GetUseItemIdToConsumeItemInfo( consume_item_info_one );
        use_item_id_n = GetUseItemIdToConsumeItemInfo( consume_item_info_n );
    }

    //ガチャID
    public string gacha_control_id { get; private set; }
    //ステップ番号
    public uint step_no { get; private set; }
    //ステップ種別
    public string step_type { get; private set; }
    //初回割引種別
    public string discount_type{ get;private set;} 
    //排出率表示画像ID
    public string image_id { get; private set; }
    //USE回数_1
    public uint count_one { get; private set; }
    //消費アイテム情報_1
    public string consume_item_info_one { get; private set; }
    //初回割引_1
    public string discount_item_info_one{ get; private set; }
    //USE回数_N
    public uint count_n { get; private set; }
    //消費アイテム情報_N
    public string consume_item_info_n { get; private set; }
    //初回割引_N
    public string discount_item_info_n { get; private set; }
    //1rollにおけるガチャの回数
    public int times_one{ get; private set; }
    //N連の回数
    public int times_n { get; private set; }
    //排出率表示種別
    public bool rate_type { get; private set; }
    //ステップ表示可否
    public bool step_disp { get; private set; }
    //使用するアイテムID
    public string use_item_id_one { get; private set; }
    public string use_item_id_n { get; private set; }
    //バリエーションガチャのバナー画像のURL
    public string discount_banner_url { get; private set; }
    //1連の割引額
    public string discount_price_one { get; private set; }
    //N連の割引額
    public string discount_price_n { get; private set; }
    //開始日時
    public long discount_begin_dt { get; private set; }
    //終了日時
    public long discount_end_dt { get; private set; }
    //ガチャ上限
    public int limit_spin { get; private set; }
    //リセット日
    public string reset_time { get; private set; }
    //バリエーションガチャか
    public bool isDiscountGacha { get; private set; }
    //固定ガチャフラグ
    public bool isFixedGacha { get; private set; }
    //固定ガチャリセットタイミング
    public long k_gacha_term_reset_timing { get; private set;}
    //固定ガチャ挑戦回数
    public int k_gacha_max_time { get;  private set;}
    //固定ガチャのアイコン種別
    public int k_gacha_icon_type {get; private set;}
    //固定ガチャN連分の回数
    public uint k_count_n { get; private set; }
    //固定ガチャの消費アイテム情報
    public string k_consume_item_info_n { get; private set; }
    //デフォルト値の価格
    public string k_discount_item_n { get; private set; }
    //固定ガチャの排出設定
    public string k_gacha_weight_id_n { get; private set; }
    //固定ガチャ挑戦済み回数
    public int k_term_times { get; private set;}
    //固定ガチャN連の回数
    public int k_times_n { get; private set; }


    private int GetTimesToWeightId(string weight_id)
    {
        // Reads the number after the first 'x' of a weight id, e.g. 'Ax10' gives 10. A set gacha
        // joins two ids with ';' and their counts are added, e.g. 'Ax10;Bx2' gives 12. Only the
        // first two parts of a set are counted.
        if(weight_id.IsNullOrNullStringOrEmpty()){ return 0; }
        if(!weight_id.Contains(";"))
        {
            return int.Parse(weight_id.Split('x')[1]);
        }
        //セットガチャの場合
        string[] splitStr = weight_id.Split(';');
        return int.Parse(splitStr[0].Split('x')[1])+int.Parse(splitStr[1].Split('x')[1]);
    }

    //アイテムIDの取得　現状同じIDを2つある場合は未考慮
    private string GetUseItemIdToConsumeItemInfo(string consumeItemInfo)
    {
        // Returns the second ':' field, or empty when the string is empty or has no ':'; e.g.
        // 'I:abc:1' gives 'abc'. The string is not split on ';' first, so with several entries the
        // field still comes from the first one.
        if(consumeItemInfo.IsNullOrNullStringOrEmpty())
        {
            return string.Empty;
        }

        string[] splitStr = consumeItemInfo.Split(':');
        //2つ設定されている場合はコインor同じID設定のもの
        if (splitStr.Length < 2)
        {
            return string.Empty;
        }
        return splitStr[1];
    }
        
    //デフォルトでガチャを回した際に消費する通貨タイプを取得　1つ目を優先
    public CurrencyType GetGachaCurrencyType(int index = 0)
    {
        // Uses the one-spin consume string when present, otherwise the N-spin one. index picks a
        // ';' entry, so 'G:300;S:3000' gives GOLD_COIN for 0 and SILVER_COIN for 1.
        string consumeStr = !consume_item_info_one.IsNullOrNullStringOrEmpty() ?  consume_item_info_one : consume_item_info_n;
        if (consumeStr.IsNullOrNullStringOrEmpty())
        {
            new BaseDebug().LogErrorFormat ( "consumeが両方空です id:{0}, step:{1}", gacha_control_id, step_no );
            return CurrencyType.UNDEFIND;
        }

        string[] splitStr = consumeStr.Split(';');
        // A single-entry string has no second currency, so an index of 1 or more returns UNDEFIND
        // instead of reading past the array.
        if(splitStr.Length == 1 && index >= 1)
        {
            return CurrencyType.UNDEFIND;
        }

        string consumeType = splitStr[index].Split(':')[0];
        switch (consumeType)
        {
        case "C":
            return CurrencyType.COPPER_COIN;
        case "S":
            return CurrencyType.SILVER_COIN;
        case "G":
            return CurrencyType.GOLD_COIN;
        case "I":
            return CurrencyType.GACHA_TICKET;
        default:
            new BaseDebug().LogErrorFormat ( "ガチャ通貨が異常です!! Currency{0}, consume_item_info_one:{1}", consumeType, consume_item_info_one );
            return CurrencyType.UNDEFIND;
        }
    }

    //通貨タイプを指定してガチャ価格を取得する
    //返り値-1:エラー値　0:ガチャ回数なし
    public long GetGachaPrice(string typeStr, bool isOneSpin)
    {
        //バリエーションガチャは割引の金額を超えていたら割引額をそのまま返す
        if (isDiscountGacha)
        {
            // For a discount gacha, the discounted price is returned only when it is found (not
            // -1) and is below the default price of that currency. Otherwise, and for currencies
            // that DefaultCurrencyTypeCheck rejects, the normal consume string below is used.
            long discountPrice = GetDiscountGachaPrice(typeStr, isOneSpin);
            CurrencyType currencyType = GachaFunctionPresenter.ConvertGachaButtonTypeStringIntoCurrencyType(typeStr);

            //デフォルト設定のタイプでチェック
            if (DefaultCurrencyTypeCheck(currencyType))
            {
                int priceValue = m_DefaultConsume[currencyType];
                if (discountPrice >= 0 && discountPrice < m_DefaultConsume[currencyType])
                {
                    return discountPrice;
                }
            }
        }

        // Returns the amount of the first entry whose code equals typeStr, e.g. 'G:300;S:3000'
        // with 'S' gives 3000 and 'I:abc:5' with 'I' gives 5. A wrong field count gives -1 and no
        // matching entry gives 0, both logged.
        string consumeItemInfo = isOneSpin ? consume_item_info_one : consume_item_info_n;
        string[] split = consumeItemInfo.Split(';');
        for (int ii = 0; ii < split.Length; ii++)
        {
            string[] disassembly = split[ii].Split(':');
            if (typeStr == disassembly[0])
            {
                if (!ConsumeCountCheck(typeStr, disassembly.Length))
                {
                    new BaseDebug().LogErrorFormat("通貨タイプが異常です type{0}", typeStr );
                    return -1;
                }

                if (typeStr == "I")
                {
                    return long.Parse(disassembly[2]);
                }
                else
                {
                    return long.Parse(disassembly[1]);
                }
            }
        }

        new BaseDebug().LogErrorFormat("ガチャ価格が見つかりませんでした。type:{0}, isOneSpin:{1}", typeStr, isOneSpin );
        return 0;
    }

    //初回割引ガチャの割引額を取得する
    private long GetDiscountGachaPrice(string typeStr, bool isOneSpin)
    {
        // Parses entries like GetGachaPrice but over the discount prices; -1 means there is no
        // discount price for this type, either because the string is empty or because no entry
        // matches.
        string consumeItemInfo = isOneSpin ? discount_price_one : discount_price_n;
        if (!consumeItemInfo.IsNullOrNullStringOrEmpty())
        {
            string[] split = consumeItemInfo.IsNullOrNullStringOrEmpty() ? null : consumeItemInfo.Split(';');
            for (int ii = 0; ii < split.Length; ii++)
            {
                string[] disassembly = split[ii].Split(':');
                if (typeStr == disassembly[0])
                {
                    if (!ConsumeCountCheck(typeStr, disassembly.Length))
                    {
                        new BaseDebug().LogErrorFormat("通貨タイプが異常です type{0}", typeStr );
                        return -1;
                    }
                    if (typeStr == "I")
                    {
                        return long.Parse(disassembly[2]);
                    }
                    else
                    {
                        return long.Parse(disassembly[1]);
                    }
                }
            }
        }
        return -1;
    }

    private bool ConsumeCountCheck (string currencyTypeStr, int consumeLength)
    {
        switch (currencyTypeStr)
        {
        case "I":
            if(consumeLength != 3)
            {
                return false;
            }
            break;

        default :
            if(consumeLength != 2)
            {
                return false;
            }
            break;
        }
        return true;
    }

    //CurrencyTypeでガチャ価格を取得する
    //返り値-1:エラー値　0:ガチャ回数なし
    public long GetGachaPriceToDraw(CurrencyType currencyType, bool isOneSpin)
    {
        // Maps the enum to its one-letter code and delegates to GetGachaPrice, including that
        // method's discount handling.
        string typeStr = GetStringCurrencyType(currencyType);

        return GetGachaPrice(typeStr, isOneSpin);
    }
        
    public long GetGachaPriceToCheck(GachaButtonStruct buttonStruct)
    {
        // Does the same as GetGachaPriceToDraw, but the code and spin size come from a button
        // description.
        string typeStr = GachaFunctionPresenter.ConvertInfoFromGachaButtonType(buttonStruct.buttonType);

        return GetGachaPrice(typeStr, buttonStruct.isOneSpin);
    }

    //ガチャボタンタイプの取得
    public List<GachaButtonType> m_GachaButtonTypeList(GachaGroupVO gachaGroupVO)
    {
        // The one-spin buttons are built first. A gacha listed in SVO.m_GachaList with type box,
        // or one whose one-spin price is copper, returns here, so only other gachas get N-spin
        // buttons.
        List<GachaButtonType> buttonTypeList = new List<GachaButtonType>();
        SetGachaButtonType(ref buttonTypeList, consume_item_info_one, gachaGroupVO);

        for(int ii = 0; ii < SVO.m_GachaList.Count; ii++)
        {
            if(gacha_control_id == SVO.m_GachaList[ii].gacha_control_id && SVO.m_GachaList[ii].gacha_type.Equals("box"))
            {
                return buttonTypeList;
            }
        }

        //n連ガチャは銅貨の時はなし
        if(!consume_item_info_one.IsNullOrNullStringOrEmpty() && consume_item_info_one.Split(':')[0] == "C")
        {
            return buttonTypeList;
        }
        SetGachaButtonType(ref buttonTypeList, consume_item_info_n, gachaGroupVO);

        if (buttonTypeList.Count == 0)
        {
            new BaseDebug().LogErrorFormat("ガチャボタンタイプが見つかりませんでした。1連:{0}, n連:{1}", consume_item_info_one, consume_item_info_n );
        }

        // When gold is the first currency and silver the second, four buttons are reordered; e.g.
        // one 'G:300;S:3000' and N 'G:3000;S:30000' give gold, silver, gold, silver, which becomes
        // gold, gold, silver, silver.
        if ( ( GetGachaCurrencyType(0) == CurrencyType.GOLD_COIN ) &&
            ( GetGachaCurrencyType(1) == CurrencyType.SILVER_COIN ) &&
            ( buttonTypeList.Count == 4 ) )
        {
            buttonTypeList[1] = GachaButtonType.GOLD_COIN_BUTTON;
            buttonTypeList[2] = GachaButtonType.SILVER_COIN_BUTTON;
        }

        return buttonTypeList;
    }

    private void SetGachaButtonType(ref List<GachaButtonType> buttonTypeList, string consumeStr, GachaGroupVO gachaGroupVO)
    {
        if(consumeStr.IsNullOrNullStringOrEmpty())
        {
            return;
        }

        // Appends buttons per ';' entry; a copper entry adds both copper buttons and ends the
        // whole scan, so any later entries are ignored.
        string[] splitStr = consumeStr.Split(';');
        for( int jj = 0; jj < splitStr.Length; jj++ )
        {
            string consumeType = splitStr[jj].Split(':')[0];

            //空だったらエラー
            switch (consumeType)
            {
            case "C":
                buttonTypeList.Add(GachaButtonType.COPPER_COIN_ONCE_BUTTON);
                buttonTypeList.Add(GachaButtonType.COPPER_COIN_MANY_BUTTON);
                return;

            case "G":
                buttonTypeList.Add(GachaButtonType.GOLD_COIN_BUTTON);
                break;

            case "S":
                buttonTypeList.Add(GachaButtonType.SILVER_COIN_BUTTON);
                break;

            case "I":
                // A ticket group that is not a box gets a single ticket button. Otherwise a normal
                // step also adds a many-spin button, and a second one when more than 10 spins are
                // affordable.
                if (IsTicketGacha(gachaGroupVO))
                {
                    buttonTypeList.Add(GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON);
                }
                else
                {
                    buttonTypeList.Add(GachaButtonType.GACHA_TICKET_BUTTON);
                    //通常ステップの時だけ12連目を表示します
                    if (discount_type.Equals(DISCOUNT_TYPE_NORMAL))
                    {
                        buttonTypeList.Add(GachaButtonType.GACHA_TICKET_MANY_BUTTON);
                        if (m_MaxGachaTicketCount > MAX_GACHA_TIMES)
                        {
                            buttonTypeList.Add(GachaButtonType.GACHA_TICKET_MANY_BUTTON);
                        }
                    }
                }
                break;

            default:
                new BaseDebug().LogErrorFormat("通貨タイプが異常です {0}", consumeStr );
                // Unknown codes still add an UNDEFIND button after logging, one per such entry.
                buttonTypeList.Add(GachaButtonType.UNDEFIND);
                break;
            }
        }


    }

    //銀貨を使ってガチャを回せる回数を取得
    public int m_MaxGachaTicketCount
    {
        // Counts how many one-spin ticket draws the held items pay for: held count divided by the
        // one-spin ticket price, clamped to 0..100; e.g. 25 held at 2 each gives 12. Returns 0
        // when the first currency is not a ticket, no item id is known or the item is not held.
        get {

            //デフォルトの通貨がチケットガチャではない場合
            if (GetGachaCurrencyType(0) != CurrencyType.GACHA_TICKET)
            {
                return 0;
            }

            if (use_item_id_one.IsNullOrNullStringOrEmpty())
            {
                new BaseDebug ().LogErrorFormat ("使用するアイテムIDが格納されていません!! controlId:{0}, step:{1}",gacha_control_id, step_no );
                return 0;
            }

            //ユーザーが持っているアイテム情報から検索
            ItemVO itemVo = SVO.item_list.GetItemVoFromId ( use_item_id_one );

            if (itemVo == null)
            {
                new BaseDebug ().LogFormat ( "指定IDのアイテムを所持してません!! id:{0}", use_item_id_one );
                return 0;
            }

            int requiredNum = (int)GetGachaPrice ( "I", true );
            int itemcnt = itemVo.cnt / requiredNum;

            return UnityEngine.Mathf.Clamp ( itemcnt, 0, MAX_BOX_GACHA_TIMES);
        }
    }

    //金貨を使ってガチャを回せる回数を取得
    public int m_MaxGachaGoldCount
    {
        get {
            return MAX_GACHA_TIMES;
        }
    }

    //銀貨を使ってガチャを回せる回数を取得
    public int m_MaxGachaSilverCount
    {
        get {
            return MAX_GACHA_TIMES;
        }
    }

    //銅貨を使ってガチャを回せる回数を取得
    public int m_MaxGachaCopperCount
    {
        // Divides the user's copper coins by the default copper price and clamps the result to
        // 0..10; e.g. 2500 coins at 200 gives 12, clamped to 10. Returns 0 for non-copper steps,
        // when count_one is 0, or when no coins are held.
        get {

            //デフォルトの通貨が銅貨ガチャではない場合
            if (GetGachaCurrencyType(0) != CurrencyType.COPPER_COIN)
            {
                return 0;
            }

            //ガチャ回数１回の銅貨ガチャが設定されていない場合
            if (count_one <= 0)
            {
                return 0;
            }

            //所持金は0
            if ((int)SVO.user_data.copper_coin == 0)
            {
                return 0;
            }

            int itemcnt = (int)SVO.user_data.copper_coin / m_DefaultConsume[CurrencyType.COPPER_COIN];

            return UnityEngine.Mathf.Clamp ( itemcnt, 0, MAX_GACHA_TIMES);
        }
    }

    //ガチャの出現種別　無料ガチャはなし
    public bool IsFirstPriceZero()
    {
        return discount_type == DISCOUNT_TYPE_FREE;
    }

    //ガチャの出現種別　割引ガチャはあり
    public bool IsFirstPriceDiscount()
    {
        return discount_type == DISCOUNT_TYPE_DISCOUNT;
    }

    //割引ガチャの時の通常価格の取得
    public long m_NormalGachaPrice(GachaButtonType buttonType, bool isOneSpin)
    {
        // Works only on discount steps. Finds the button's code in the pre-discount string for the
        // chosen spin size and takes the third field of three-field entries, the second otherwise.
        // Returns -1 when the step type, the string or a matching entry is missing.
        if ( ! discount_type.Equals ( DISCOUNT_TYPE_DISCOUNT ) )
        {
            new BaseDebug().LogErrorFormat ( "初回割引のステップではありません!! type:{0}", discount_type );
            return -1;
        }

        string consumeItemInfo = isOneSpin ? discount_item_info_one : discount_item_info_n;
        if ( consumeItemInfo.IsNullOrNullStringOrEmpty() )
        {
            new BaseDebug().LogErrorFormat ( "割引前価格が設定されていません!! step:{0}, id:{1}, buttonType:{2}, isOneSpin:{3}",step_no, gacha_control_id, buttonType, isOneSpin );
            return -1;
        }
            
        string[] split = consumeItemInfo.Split(';');
        for( int ii = 0; ii < split.Length; ii++ )
        {
            string[] disassembly = split[ii].Split(':');

            if (GachaFunctionPresenter.ConvertInfoFromGachaButtonType(buttonType).Equals(disassembly[0]))
            {
                if (disassembly.Length == 3)
                {
                    return long.Parse(disassembly[2]);
                }
                else
                {
                    return long.Parse(disassembly[1]);
                }
            }
        }
        new BaseDebug().LogErrorFormat ( "割引前価格が設定されていません!! step:{0}, id:{1}, buttonType:{2}, isOneSpin:{3}",step_no, gacha_control_id, buttonType, isOneSpin );
        return -1;
    }

    //銀貨で回せる最大数のガチャ割引額
    public int GetDiscountAndManyRollTicketGachaPrice()
    {
        // Gives the saving from spending all affordable tickets: the pre-discount one-spin price
        // times m_MaxGachaTicketCount, minus the current one-spin price; e.g. 3 before, 1 now and
        // 10 spins give 30 - 1 = 29. It needs discount_item_info_one, which the constructor sets
        // only for discount steps.
        if ( consume_item_info_one.IsNullOrNullStringOrEmpty() )
        {
            new BaseDebug().LogError ( "1連の設定がありません" );
            return -1;
        }

        if ( GetGachaCurrencyType(0) != CurrencyType.GACHA_TICKET)
        {
            new BaseDebug().LogError ( "チケットガチャではありません" );
            return -1;
        }

        int defaultSilverCoinPrice = int.Parse(discount_item_info_one.Split(':')[2]);

        // Equal pre-discount and current prices mean nothing is discounted, which is reported as
        // -1.
        if (defaultSilverCoinPrice == (int)GetGachaPriceToDraw(GetGachaCurrencyType(0), true))
        {
            new BaseDebug().LogError ( "割引されていません" );
            return -1;
        }

        // A spin count of 0, e.g. when no tickets are held, makes defaultPrice 0 and returns -1.
        int defaultPrice = defaultSilverCoinPrice * m_MaxGachaTicketCount;
        if ( defaultPrice <= 0 )
        {
            new BaseDebug().LogErrorFormat ( "回転数が異常値です {0}", m_MaxGachaTicketCount );
            return -1;
        }
        return defaultPrice - (int)GetGachaPriceToDraw(GetGachaCurrencyType(0),true);
    }


    //10連の際の割引額
    public int GetDiscountAndManyRollCopperGachaPrice()
    {
        // Does the same calculation for copper, using the default copper price as the pre-discount
        // price; e.g. default 100, now 50 and 10 affordable spins give 1000 - 50 = 950.
        if ( consume_item_info_one.IsNullOrNullStringOrEmpty() )
        {
            new BaseDebug().LogError ( "1連の設定がありません" );
            return -1;
        }

        if ( GetGachaCurrencyType(0) != CurrencyType.COPPER_COIN )
        {
            new BaseDebug().LogError ( "銅貨ガチャではありません" );
            return -1;
        }

        if (m_DefaultConsume[CurrencyType.COPPER_COIN] == (int)GetGachaPriceToDraw(GetGachaCurrencyType(0),true))
        {
            new BaseDebug().LogError ( "割引されていません" );
            return -1;
        }

        // With no copper coins the spin count is 0, so defaultPrice is 0 and -1 is returned.
        int defaultPrice = m_DefaultConsume[CurrencyType.COPPER_COIN] * m_MaxGachaCopperCount;
        if ( defaultPrice <= 0 )
        {
            new BaseDebug().LogErrorFormat ( "回転数が異常値です {0}", m_MaxGachaCopperCount );
            return -1;
        }
        return defaultPrice - (int)GetGachaPriceToDraw(GetGachaCurrencyType(0),true);
    }

    public bool IsDiscountPrice(long price,CurrencyType currencyType)
    {
        // Returns false for currencies without a default price. Otherwise a price counts as
        // discounted only when it is strictly below the default, so an equal price is not a
        // discount.
        if (!DefaultCurrencyTypeCheck(currencyType))
        {
            return false;
        }
        
        return price < m_DefaultConsume[currencyType];
    }

    /// <summary>
    /// Only currencies between UNDEFIND and MAX_TYPE, excluding tickets, have a default price in
    /// m_DefaultConsume.
    /// </summary>
    private bool DefaultCurrencyTypeCheck (CurrencyType currencyType)
    {
        if (currencyType <= CurrencyType.UNDEFIND || CurrencyType.GACHA_TICKET == currencyType || currencyType >= CurrencyType.MAX_TYPE)
        {
            new BaseDebug ().LogErrorFormat ( "この通貨タイプではデフォルト価格を参照できません type{0}", currencyType );
            return false;
        }

        return true;
    }

    public int GetDiscountResetTimeNum ()
    {
        // Counts the comma-separated reset times, e.g. 'a,b' gives 2, or returns -1 when none are
        // set.
        if ( !reset_time.IsNullOrNullStringOrEmpty() )
        {
            return reset_time.Split(',').Length;
        }
        return -1;
    }

    //ガチャIDとガチャ制限回数に合致するか
    public bool IsDiccountOneDayGacha(int resetTimeNum, int limitSpin)
    {
        // Matches only when both the reset time count and limit_spin equal the given values; with
        // no reset times the count compared is -1.
        return GetDiscountResetTimeNum() == resetTimeNum && limit_spin == limitSpin;
    }

    // 分かりやすいように作成
    public bool IsTicketGacha(GachaGroupVO gachaGroupVO)
    {
        // True for a ticket-currency group whose gacha_type is anything other than box.
        return gachaGroupVO.m_CurrencyType == CurrencyType.GACHA_TICKET && gachaGroupVO.gacha_type != "box";
    }

    //固定ガチャ用の価格取得
    public long GetFixedPrice(CurrencyType currencyType, bool isOneSpin)
    {
        string typeStr = GetStringCurrencyType(currencyType);
        // Only N-spin fixed prices exist: for a single spin consumeItemInfo is null and the result
        // is -1, the same as when no entry matches; entries are parsed as in GetGachaPrice.
        string consumeItemInfo = isOneSpin ? null : k_consume_item_info_n;
        //1回しか回せなくなった時はnullになる
        if (!consumeItemInfo.IsNullOrNullStringOrEmpty())
        {
            string[] split = consumeItemInfo.Split(';');
            for (int ii = 0; ii < split.Length; ii++)
            {
                string[] disassembly = split[ii].Split(':');
                if (typeStr == disassembly[0])
                {
                    if (!ConsumeCountCheck(typeStr, disassembly.Length))
                    {
                        new BaseDebug().LogErrorFormat("通貨タイプが異常です type{0}", typeStr );
                        return -1;
                    }
                    if (typeStr == "I")
                    {
                        return long.Parse(disassembly[2]);
                    }
                    else
                    {
                        return long.Parse(disassembly[1]);
                    }
                }
            }
        }
        return -1;
    }

    private string GetStringCurrencyType(CurrencyType currencyType)
    {
        // Produces the code letters that GetGachaCurrencyType reads back; any other currency logs
        // an error and returns string.Empty.
        string typeStr = string.Empty;
        switch(currencyType)
        {
        case CurrencyType.COPPER_COIN:
            typeStr = "C";
            break;
        case CurrencyType.SILVER_COIN:
            typeStr = "S";
            break;
        case CurrencyType.GOLD_COIN:
            typeStr = "G";
            break;
        case CurrencyType.GACHA_TICKET:
            typeStr = "I";
            break;
        default:
            new BaseDebug().LogErrorFormat("引数の値が異常です type{0}", currencyType );
            break;
        }
        return typeStr;
    }
}
