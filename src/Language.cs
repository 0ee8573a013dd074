/*
 * Four language codes numbered 0 to 3 in declared order, so reordering changes their values.
 */
using UnityEngine;

namespace President {

	public enum Language {
		ja,
		en,
		ch,
		kr,
	}

}
