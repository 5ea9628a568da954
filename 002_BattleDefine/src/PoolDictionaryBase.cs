/*
 * Keeps string-keyed pool items in a non-generic dictionary. The first Add fixes the item type.
 * Later adds must use that same type argument, a new key, and stay under the cap set by MaxCount.
 * The indexer, Keys and Values read the underlying dictionary directly.
 */
using System.Collections;
using System.Collections.Generic;


public class PoolDictionaryBase : DictionaryBase
{
	private System.Type m_ParameterType;
	private DictionaryEntry m_DictionaryEntry;

	private int m_MaxCouunt = 0;

	private BaseDebug m_BaseDebug = new BaseDebug();

	public PoolDictionaryBase()
	{
	
	}

	/// <summary>
	/// This caps adds after the first one. If it stays 0, only the first Add succeeds.
	/// </summary>
	public void MaxCount(int max)
	{
		m_MaxCouunt = max;
	}

	public PoolItem this [string key]{
		get { return (PoolItem)Dictionary[key];}
		set { Dictionary[key] = value; }
	}

	public ICollection Keys{
		get { return Dictionary.Keys;}
	}

	public ICollection Values{
		get { return Dictionary.Values;}
	}

	/// <summary>
	/// プール時に格納するアイテムの型を指定する
	/// プール時は全て同じ型（クラス）にしなければならない
	/// 指定なしで不同な型を扱う場合はiProxyパターンを用いて
	/// 単一クラスに変換することで対処する
	/// 意図しない型の取得は出来ないようにする
	/// ジェネリックタイプでの記述かつ、クラスのみの指定とすることで
	/// 特定の型にボクシングを行わないように変更
	/// </summary>
	public bool Add<T>(string key, T value) where T:class
	{
		lock (Dictionary)
		{
			// The first add records typeof(T) and stores the value without the duplicate or
			// capacity checks below.
			if(m_ParameterType == null)
			{
				m_ParameterType = typeof(T);
				Dictionary.Add(key, value);
				return true;
			}

			if(Contains(key))
			{					
				m_BaseDebug.LogWarning("key has been registered  " + key);
				return false;
			}
		
			// This compares the compile-time type argument, not the runtime type of value.
			// AddSprite passes a PoolItem, so T is PoolItem there.
			if (m_ParameterType == typeof(T))
			{
				// For example, with max 5 and four entries stored, a fifth add passes (4 < 5) and
				// a sixth fails.
				if (Dictionary.Count < m_MaxCouunt)
				{
					Dictionary.Add(key, value);					
					return true;
				}else{
					
					m_BaseDebug.Log("dictionary full count  " + m_MaxCouunt + " -> " + key);
					return false;
				}
			}else{
				m_BaseDebug.LogWarning("value must be of " + m_ParameterType +" -> "+value);
				return false;
			}
		}
	}

	/// <summary>
	/// Scans every entry in turn, comparing keys by string equality. The last entry examined is
	/// left in m_DictionaryEntry.
	/// </summary>
	public bool Contains(string key)
	{
		IEnumerator itr = Dictionary.GetEnumerator();
		
		while(itr.MoveNext())
		{
			if(itr.Current != null)
			{
				m_DictionaryEntry = (DictionaryEntry)itr.Current;
				string _key = m_DictionaryEntry.Key as string;
				if(_key == key)
				{
					return true;
				}
			}
		}
		return false;
	}

	public int Count()
	{
		return Dictionary.Count;
	}

	public void Remove(string key)
	{
		Dictionary.Remove(key);
	}

	public void Clear()
	{
		Dictionary.Clear();
	}
}
