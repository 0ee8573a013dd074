/*
 * Wraps one StorageCapacityModel mapped from the "capacity" field and exposes it read-only. The
 * class has no constructor argument or setter that assigns it.
 */
using System.Collections.Generic;
using UnityEngine;

using Packet = System.Collections.Generic.Dictionary<string, object>;

namespace  President.Models
{
	public class StorageCapacityResponseModel
	{
		[SerializableField("capacity")]											protected StorageCapacityModel m_capacity;

		public StorageCapacityResponseModel(){}

		public StorageCapacityModel capacity{
			get	{
				return m_capacity ;
			}
		}
	}
}
