/*
 * Serializable record of locally stored server files, where each entry keeps an id, a saved file
 * name and a last update time. The entries sit in a fixed-size array that is either filled with
 * blank entries or wrapped from an existing array, and Add then fills it slot by slot.
 */
using System;
using UnityEngine;

public class LocalServerAssetData
{
    [Serializable]
    public class LocalServerAssetSmallData
    {
        public string id = string.Empty;            //ダウンロード対象のIDもしくはID作成元のデータ
        public string fileName = string.Empty;      //ファイル名
        public long lastUpdateTime;                 //ファイルを更新した時(DB登録した時)の時間 UniteMsec
        
        /// <summary>
        ///Local対象のファイルの追加
        /// </summary>
        /// <param name="a_id">ダウンロード対象のIDもしくはID作成元のデータ</param>
        /// <param name="a_fileName">保存する他の名前</param>
        /// <param name="a_lastUpdateTime">更新した時間を取得する</param>
        public LocalServerAssetSmallData(string a_id ,string a_fileName ,long a_lastUpdateTime)
        {
            this.id = a_id;
            this.fileName = a_fileName;
            this.lastUpdateTime = a_lastUpdateTime;
        }
    }

    public LocalServerAssetSmallData[] datas;

    public LocalServerAssetData( int count )
    {
        this.datas = new LocalServerAssetSmallData[count];
        for(int i = 0; i < this.datas.Length; i++ )
        {
            // Every slot gets a blank entry with update time 0, so no element of datas is null
            // after this constructor.
            this.datas[i] = new LocalServerAssetSmallData(string.Empty, string.Empty, 0);
        }
    }

    public LocalServerAssetData(LocalServerAssetSmallData[] a_datas)
    {
        // The caller's array reference is kept, not copied, so later changes through either
        // reference are seen by both.
        this.datas = a_datas;
    }

    /// <summary>
    ///Local対象のファイルの追加
    /// </summary>
    /// <param name="a_id">ダウンロード対象のIDもしくはID作成元のデータ</param>
    /// <param name="a_fileName">保存する他の名前</param>
    /// <param name="a_lastUpdateTime">更新した時間を取得する</param>
    public void Add(int count, string a_id, string a_fileName, long a_lastUpdateTime)
    {
        // count is a slot index, not a length. It must be below datas.Length or an
        // IndexOutOfRangeException is thrown, and any entry already in that slot is replaced.
        this.datas[count] = new LocalServerAssetSmallData(a_id, a_fileName, a_lastUpdateTime);
    }
}
