using System;

namespace President {
	/// <summary>
	/// Makes Def&lt;T&gt; build the indexer IndexerType as soon as the table is loaded.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
	public class IndexedAttribute : Attribute {

		public Type IndexerType { get; set; }
	}
}
