using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using UnityEngine;
namespace President
{
/**
 * This class is responsible for serializing/deserializing
 * All static member variables involved
 */ 
public partial class StaticObjSerializer {
	/// <summary>
	/// Starts false, so the feature stays off until set true.
	/// </summary>
	public static bool enabled = false;
		
	private static Dictionary<Type,int> typeToId;
	private static Dictionary<Type,int> typeToIdDirect;
	/// <summary>
	/// Keyed by the numeric type ids.
	/// </summary>
	private static Dictionary<int,ClassInfo> typeTable;
}
}
