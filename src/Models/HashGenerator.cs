/*
 * Produces random identifiers from a new GUID, as 32 hex digits with no hyphens or as just the
 * first four of them.
 */
using System;

namespace President.Models
{
	public class HashGenerator {
		public static HashGenerator defaultGenerator = new HashGenerator();
		public string Generate() { return Guid.NewGuid().ToString("N"); }
		public string GenerateShort() { return Generate().Substring(0, 4); }
	}
}
