/*
 * Holds a single tournament status value mapped from the "status" field and exposes it read-only.
 * The class is marked with System.Obsolete, so references to it are flagged as obsolete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Packet = System.Collections.Generic.Dictionary<string, object>;

namespace  President.Models
{
	[System.Obsolete]
	public class TournamentStatusModel : ModelBase, IHasHash
	{
		[SerializableField("status")]		TournamentStatusType                            m_status;

		public TournamentStatusModel(){}

		public TournamentStatusType status
		{
			get	{ return m_status; }
		}
	}
}
