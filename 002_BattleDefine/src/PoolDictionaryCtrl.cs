/*
 * Sorts sprite pool items into four capped pools by texture width. An id-to-pool index lets
 * lookups go straight to the right pool. Init must run first to build the pools and the index.
 * AddSprite fills them and GetSprite reads through the index. CountDownPoolItems ages every item
 * and evicts expired ones, or empties everything when called for battle.
 */
using System.Collections;
using System.Collections.Generic;
using System;

public class PoolDictionaryCtrl
{
	public bool isPooling { get; private set; }

	private enum SPRITE_POOL_TYPE {
		LESSTHAN_W128,
		LESSTHAN_W256,
		LESSTHAN_W512,
		OTHER_SIZE,
		MAX,
	}

	/// <summary>
	/// Caps are listed in SPRITE_POOL_TYPE order, one per pool below MAX.
	/// </summary>
	private static readonly int[] SpritePoolMaxCountEachType = new int[]{
		5,	
		60,
		50,
		5,
	};

	/// <summary>
	/// Idからプールのインデックスを参照する
	/// Idで捜すので検索が少し遅い
	/// アイテム追加時に同期して追加しておく
	/// </summary>
	private Dictionary<string,int> m_IdToIndexDict = null;
	private PoolDictionaryBase[] m_IconSpritePools = null;
	private BaseDebug m_BaseDebug = new BaseDebug();

	public void Init()
	{
		m_IdToIndexDict = new Dictionary<string,int>();
		m_IconSpritePools = new PoolDictionaryBase[(int)SPRITE_POOL_TYPE.MAX];
		for (int i = 0; i < m_IconSpritePools.Length; ++i) {
			m_IconSpritePools[i] = new PoolDictionaryBase();
			m_IconSpritePools[i].MaxCount(SpritePoolMaxCountEachType[i]);
		}
		isPooling = false;
	}

	public void AddSprite(string id, PoolItem item)
	{
		var sprite = item.poolItem as UnityEngine.Sprite;
		var textureWidth = sprite.texture.width;
		int index = 0;
		// Buckets by texture width. A 200-pixel texture fails the 128 test, lands in
		// LESSTHAN_W256, and that pool holds up to 60 items.
		if (textureWidth <= 128) {
			index = (int)SPRITE_POOL_TYPE.LESSTHAN_W128;
		}
		else if (textureWidth <= 256) {
			index = (int)SPRITE_POOL_TYPE.LESSTHAN_W256;
		}
		else if (textureWidth <= 512) {
			index = (int)SPRITE_POOL_TYPE.LESSTHAN_W512;
		}
		else {
			index = (int)SPRITE_POOL_TYPE.OTHER_SIZE;
		}
		// The index is recorded only when the pool accepts the item, so ContainsSprite stays false
		// for rejected ids.
		if (m_IconSpritePools[index].Add (id, item)) {
			m_IdToIndexDict.Add(id, index);
		}
	}
	public bool ContainsSprite(string id)
	{
		return m_IdToIndexDict.ContainsKey (id);
	}
	public PoolItem GetSprite(string id)
	{
		var poolIndex = m_IdToIndexDict [id];
		return m_IconSpritePools[poolIndex][id];
	}
	private void RemoveSprite(string id)
	{
		var poolIndex = m_IdToIndexDict [id];
		m_IconSpritePools[poolIndex].Remove (id);
		m_IdToIndexDict.Remove (id);
	}
	private void ClearSprite()
	{
		for (int i = 0; i < m_IconSpritePools.Length; ++i) {
			m_IconSpritePools[i].Clear ();
		}
		m_IdToIndexDict.Clear();
	}
		
	private List<string> m_RemoveIds = new List<string>();
	public void CountDownPoolItems(bool isBattle = false)
	{
		m_BaseDebug.Log("CountDownPoolItems");
		// Returns early if Init has not built the pools yet.
		if(m_IconSpritePools == null)
		{
			return;
		}
		if (isBattle) {
			ClearSprite();
			return;
		}
		for(int i=0; i < m_IconSpritePools.Length; ++i)
		{
			PoolDictionaryBase dictionary = m_IconSpritePools[i];
			if (dictionary == null)
				continue;
			
			// Expired keys are gathered first and removed after the loop, because removing entries
			// while enumerating the dictionary would break the enumeration.
			m_RemoveIds.Clear();
			foreach (DictionaryEntry dictItem in dictionary) {
				PoolItem item = dictItem.Value as PoolItem;
				item.DecrementLife ();
				// An item created with lifespan L survives L countdowns and is removed on the next
				// one, when its lifespan reaches -1.
				if (item.lifespan < 0) {
					m_RemoveIds.Add (dictItem.Key as string);
				}
			}
			for (int j = 0; j < m_RemoveIds.Count; ++j) {
				RemoveSprite(m_RemoveIds[j]);
			}
			m_BaseDebug.LogFormat("m_IconSpritePools[{0}].Count:{1}", i, dictionary.Count());
		}
	}

	public void Clear()
	{
		m_BaseDebug.Log ("Pool Clear");
		ClearSprite ();
	}
}
