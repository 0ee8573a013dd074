/*
 * Extends IStoreItem with a numeric id and a StoreCategoryDef category.
 */
using UnityEngine;
using President.Models.Defs;

namespace President.Models
{
	public interface IStoreDef: IStoreItem
	{	
		int id { get; }
		StoreCategoryDef category{ get; }
	}
}
