/*
 * Loads voice_group rows into lists keyed by voice_key for the requested characters and serves
 * them by key. When several characters define the same key, only rows of the character earliest in
 * character_ids are kept, and all of that character's rows for the key share one list. Each
 * entry's id has the (voice_path) marker replaced by the voice_path given to Load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// voice_groupマスターの1行分にあたる管理のためのクラス
/// </summary>
public class BattleVoiceData
{
    /// <summary> ボイスのIDが「(voice_path)」として登録されている場合は置き換えたボイスのIDをIdに保持している </summary>
    public string   VoiceId;

    /// <summary>
    /// Example: a voice_id (voice_path)_01 with voice_path c1 becomes c1_01; an id without the
    /// marker is unchanged.
    /// </summary>
    public BattleVoiceData( voice_group_VO voice_group_VO, string voice_path )
    {
        VoiceId = voice_group_VO.voice_id;

        //マスタデータのvoice_idに(voice_path)となっている場合は(voice_path)を渡されたボイスパスに置き換える
        VoiceId = VoiceId.Replace( "(voice_path)", voice_path );
    }
}

/// <summary>
/// voice_groupマスタを保持するクラス
/// </summary>
public class BattleVoice
{
    /// <summary> キーによるボイスデータアクセス用のディクショナリ。同じキーを使用しているデータは同じリストが登録されている。 </summary>
    private Dictionary<string, List<BattleVoiceData>> Datas;

    /// <summary>
    /// 初期化
    /// </summary>
	public BattleVoice()
    {
    }

    /// <summary>
    /// 読込
    /// </summary>
    /// <param name="character_ids">含めるキャラのID</param>
    public void Load(string[] character_ids, string voice_path)
    {
        voice_group_VOs voice_group_VOs = voice_group_Proxy.Get_voice_group_VOs();
        if (voice_group_VOs == null)
        {
            new BaseDebug().LogError("voice_groupの読み込みに失敗しました。");
        }

        //シート情報からBattleVoiceDataのディクショナリを作成する
        Datas = new Dictionary<string, List<BattleVoiceData>>();

        int index = -1;
        foreach (voice_group_VO vo in voice_group_VOs.elements)
        {
            ++index;

            //--------------------------------------
            // 鳴らすべきキャラリストに含まれているかチェック
            //--------------------------------------
            int id_priority = System.Array.IndexOf(character_ids, vo.chara_id);
            if (id_priority < 0)
            {
                continue;
            }

            //--------------------------------------
            // すでに同じIDで他のキャラに登録されてないかチェック
            //--------------------------------------
            bool isContinue = false;
            // Every row with the same voice_key is compared; a row whose character sits earlier in
            // character_ids makes this row lose, while rows of the same character never do.
            for (int i = 0; i < voice_group_VOs.elements.Count; ++i)
            {
                voice_group_VO vo2 = voice_group_VOs.elements[i];
                if (vo2.voice_key != vo.voice_key)
                {
                    continue;
                }

                // 鳴らすべきキャラリストに含まれているかチェック
                int id_priority2 = System.Array.IndexOf(character_ids, vo2.chara_id);
                if (id_priority2 < 0)
                {
                    continue;
                }

                if (id_priority2 < id_priority)
                {
                    isContinue = true;
                    break;
                }
            }
            if (isContinue)
            {
                continue;
            }

            // A key's list is created only when its first row is added, so no list here is ever
            // empty.
            if (!Datas.ContainsKey(vo.voice_key))
            {
                Datas.Add(vo.voice_key, new List<BattleVoiceData>());
            }

            // 上記2カ条件をクリアしたのでデータ作成
			Datas[vo.voice_key].Add(new BattleVoiceData(vo, voice_path));
        }
    }

    /// <summary>
    /// キーから、キーに登録されているボイスのリストを返す
    /// </summary>
    /// <param name="key">mVO毎のキー</param>
    /// <returns>キーに登録されているボイスの一覧リスト。</returns>
    public List<BattleVoiceData> GetVoiceList(string key)
    {
        // Returns the stored list itself, or null for an unknown key.
        if (!Datas.ContainsKey(key)) { return null; }
        return Datas[key];
    }

    /// <summary>
    /// キーから、キーに登録されているボイスからランダムに選んで返す
    /// 挨拶の時に使う
    /// </summary>
    /// <param name="key">mVO毎のキー</param>
    /// <returns>キーに登録されているボイスの中の一つ</returns>
    public string GetRandomVoice(string key)
    {
        if (!Datas.ContainsKey(key)) { return null; }

        // The int Random.Range excludes Count, so each voice in the list is equally likely.
        int index = UnityEngine.Random.Range(0, Datas[key].Count);
        return Datas[key][index].VoiceId;
    }
}
