/*
 * Loads the accessory rebirth cost table into a static instance and answers cost queries by rarity
 * and limit-over count. mfLoadAsync clears the instance, and its callback stores the loaded table.
 * isExist and mfIsLoadFinish therefore turn true only once that callback has run, and GetCost
 * depends on this.
 */
using UnityEngine;

public class accessory_rebirth_cost_mast_Proxy
{
    static private accessory_rebirth_cost_mast_Proxy m_singletonInstance = null;
    private accessory_rebirth_cost_mast_VOs m_accessory_rebirth_cost_mast_VOs_local = null;

    //!< リソース存在チェック
    public static bool isExist()
    {
        return (m_singletonInstance != null) ? true : false;
    }

    // 非同期ロード.
    public static void mfLoadAsync()
    {
        m_singletonInstance = null;

        // ファイル番号分ロードする
        ResourceUtil.LoadExcelMasterAny<accessory_rebirth_cost_mast_VOs>("accessory_rebirth_cost_mast_VOs",
            (aValue) =>
            {
                m_singletonInstance = new accessory_rebirth_cost_mast_Proxy();
                m_singletonInstance.m_accessory_rebirth_cost_mast_VOs_local = aValue;
            }
        );
    }

    //!< ロードが終了しているかを問い合わせる
    public static bool mfIsLoadFinish()
    {
        return (m_singletonInstance != null) ? true : false;
    }

    //!< 実態がなければ作る
    public static void Make()
    {
        // Only logs an error when the table is missing; it does not load or create anything.
        if (m_singletonInstance == null)
        {
            BaseDebug lcBD = new BaseDebug();
            lcBD.LogError("ExcelMaster Not Loaded!![accessory_rebirth_cost_mast_VOs]");
        }
    }

    public static long GetCost(
        uint _rarity,
        uint _limitOverCount
    ) {
        // m_singletonInstance must be set, otherwise this call throws NullReferenceException.
        return m_singletonInstance._getCostLocal( _rarity, _limitOverCount );
    }

    private long _getCostLocal( uint _rarity, uint _limitOverCount )
    {
        // The first row matching both keys wins: rarity 3 with limit over 2 returns that row's
        // rebirth_cost even if later rows repeat the pair.
        for( int i = 0; i < m_accessory_rebirth_cost_mast_VOs_local.elements.Count; i++ )
        {
            if( m_accessory_rebirth_cost_mast_VOs_local.elements[i].rarity == _rarity &&
                m_accessory_rebirth_cost_mast_VOs_local.elements[i].limit_over_count == _limitOverCount )
            {
                return m_accessory_rebirth_cost_mast_VOs_local.elements[i].rebirth_cost;
            }
        }

        BaseDebug lcBD = new BaseDebug();
        lcBD.LogError(
            "data not found: rarity:" + _rarity +
            ", limit over:" + _limitOverCount
        );

        //見つからなかったら-1
        return -1;
    }   
}
