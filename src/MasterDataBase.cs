/*
 * Loads master data assets into static lookups, one per type. Each MasterTableBase<T> asset adds
 * its Datas list to MasterData<T>.collection, keyed by ID, when it is enabled. The static Get,
 * GetAll and Count methods of MasterData<T> then read from that shared dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public class MasterTableBase : ScriptableObject
{
}

public class MasterTableBase<T> : MasterTableBase where T : IMasterData
{
	public List<T>		Datas = new List<T>();

	void OnEnable()
	{
		foreach( var data in Datas )
		{
			// Add writes by ID, so a later row or table with the same ID replaces the earlier one.
			MasterData<T>.collection.Add( data );
		}
	}
}

[System.Serializable]
public class MasterData<T> where T : IMasterData
{
	public static MasterData<T>.Collection collection = new MasterData<T>.Collection();

	public static T Get(int id)
	{
		return collection.Get( id );
	}
	
	public static T[] GetAll()
	{
		return collection.dic.Values.ToArray();
	}
	
	public static int Count()
	{
		return collection.dic.Count;
	}

	public class Collection
	{		
		public Dictionary<int, T>	dic = new Dictionary<int, T>();

		public T	Get(int id)
		{
			// The dictionary indexer throws KeyNotFoundException for an unknown id.
			return dic[id];
		}

		public void Add(T obj)
		{
			dic[obj.ID] = obj;
		}
	}
}
