// ================================================
//
//          ガチャ関連のユーティリティクラス
//
// ================================================
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaUtil
{
    /// <summary>
    /// 00ボタン、BOXまとめ買いボタン1〜10連、ガチャ1〜N連ボタンどれかを押した時の回転数を算出
    /// クラス内にすると、ボタンの情報などいろいろ取得する必要があったため、ここに
    /// </summary>
    /// <param name="a_GachaButtonType"></param>
    /// <param name="a_GachaGroupVO"></param>
    /// <param name="a_GachaVO"></param>
    /// <returns></returns>
    public static int RoundSpinCount(GachaButtonType a_GachaButtonType, GachaGroupVO a_GachaGroupVO, GachaVO a_GachaVO, int boxRemainCount = -1, GachaButtonStruct.BoxSpinButtonType boxSpinButtonType = GachaButtonStruct.BoxSpinButtonType.ONE)
    {
        // The starting value is the maximum spin count for the button's currency. UNDEFIND and any
        // unlisted button type leave it at 0.
        int maxCount = 0;
        switch (a_GachaButtonType)
        {
            case GachaButtonType.UNDEFIND:
                maxCount = 0;
                break;

            case GachaButtonType.GOLD_COIN_BUTTON:
                maxCount = a_GachaVO.m_MaxGachaGoldCount;
                break;

            case GachaButtonType.SILVER_COIN_BUTTON:
                maxCount = a_GachaVO.m_MaxGachaSilverCount;
                break;

            case GachaButtonType.COPPER_COIN_ONCE_BUTTON:
            case GachaButtonType.COPPER_COIN_MANY_BUTTON:
                maxCount = a_GachaVO.m_MaxGachaCopperCount;
                break;

            case GachaButtonType.GACHA_TICKET_BUTTON:
            case GachaButtonType.GACHA_TICKET_MANY_BUTTON:
            case GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON:
                maxCount = a_GachaVO.m_MaxGachaTicketCount;
                break;
        }

        // For a normal gacha with a positive limit, the method returns here. The two-spin minimum
        // and the box rules below never apply to it.
        if (a_GachaGroupVO.gacha_type.Equals("normal") && a_GachaGroupVO.max_time > 0)
        {
            // 通常ガチャ で 最大回数を超える場合は
            var remainCount = a_GachaGroupVO.max_time - a_GachaGroupVO.term_times;

            // Example: max_time 10, term_times 7 gives 3 left; with maxCount 5 the result is 3.
            // When none is left, or maxCount is below the remainder, maxCount is returned
            // unchanged.
            if (remainCount >= 1 && maxCount >= remainCount)
            {
                return remainCount;
            }
            return maxCount;
        }

        // The copper many-spin button always gives at least 2 spins. For example, a maximum of 1
        // gives 2 and a maximum of 5 gives 5.
        if (a_GachaButtonType == GachaButtonType.COPPER_COIN_MANY_BUTTON)
        {
            return a_GachaVO.m_MaxGachaCopperCount <= 2 ? 2 : a_GachaVO.m_MaxGachaCopperCount;
        }

        if (a_GachaButtonType == GachaButtonType.GACHA_TICKET_MANY_BUTTON)
        {
            // The default of -1 means the spin is not a box purchase.
            if (boxRemainCount == -1)
            {
                // BOX購入ではない
                return a_GachaVO.m_MaxGachaTicketCount <= 2 ? 2 : a_GachaVO.m_MaxGachaTicketCount;
            }
            else
            {
                // BOX購入
                int availableCount = boxRemainCount < a_GachaVO.m_MaxGachaTicketCount ? boxRemainCount : a_GachaVO.m_MaxGachaTicketCount;
                // availableCount is the smaller of the box remainder and the ticket maximum, and
                // the TEN button caps it at 10. For example, remainder 25 and maximum 30 give 25,
                // or 10 with TEN.
                if (boxSpinButtonType == GachaButtonStruct.BoxSpinButtonType.TEN && availableCount > 10)
                {
                    // 10連
                    availableCount = 10;
                }
                // A ticket maximum of 2 or less returns 2 even when fewer box items are left. For
                // example, remainder 1 and maximum 2 give 2.
                return a_GachaVO.m_MaxGachaTicketCount <= 2 ? 2 : availableCount;
            }
        }

        return maxCount;
    }

    /// <summary>
    /// 現状登録されているガチャの画像を読み込んでディクショナリに入れるメソッド
    /// </summary>
    /// <param name="loadAction"></param>
    /// <param name="dictionary"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public static IEnumerator LoadGachaImage(
        System.Action<string, System.Action<Texture2D>> loadAction
        , Dictionary<string, Sprite> dictionary
        , System.Action callback = null
        )
    {
        // If the gacha list is missing or empty, the error is logged and the coroutine ends
        // without calling the callback.
        if (SVO.m_GachaList == null || SVO.m_GachaList.Count <= 0)
        {
            new BaseDebug().LogError("ガチャ一覧が見つかりません");
            yield break;
        }

        //高速化のためにあえてforで回す
        for (int i = 0; i < SVO.m_GachaList.Count; i++)
        {
            //とりあえずここで、getして変数で保持しておきます
            string gachaControlId = SVO.m_GachaList[i].gacha_control_id;
            // キーに対応した画像がすでに読み込み済みならスルー
            if (dictionary.ContainsKey(gachaControlId)) continue;
            // boolでロード完了フラグ管理
            bool isLoaded = false;
            // Images load one at a time. loadAction must invoke its callback in every case, or the
            // wait below never ends. A null texture is logged and not stored, so a later call
            // tries it again. The containment check is repeated before Add because Add throws on a
            // duplicate key. The sprite covers the whole texture and its pivot is at the
            // bottom-left corner (Vector2.zero).
            loadAction(gachaControlId, (tex) =>
              {
                  isLoaded = true;
                  if (tex == null)
                  {
                      new BaseDebug().LogErrorFormat("呼び出し画像がnullです!! gacha_control_id:{0}", gachaControlId);
                      return;
                  }
                  // 対応するキーの画像が存在しなければ保存
                  if (!dictionary.ContainsKey(gachaControlId))
                  {
                      //とりあえず、SAKASHOAPIの実装に合わせています
                      dictionary.Add(gachaControlId, Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero));
                  }
              });

            while (!isLoaded)
                yield return true;
        }

        // Runs after every gacha image has been tried, including failed ones.
        if (callback != null)
        {
            callback();
        }
    }
}
