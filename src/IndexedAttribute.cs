using System;

namespace President {
	/// <summary>
	/// Names an indexer of the table (IndexerType); Def&lt;T&gt; builds it on first use, after the
	/// tables it reads have loaded.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
	public class IndexedAttribute : Attribute {

		public Type IndexerType { get; set; }
	}
}
