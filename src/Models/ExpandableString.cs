/*
 * Parses a template where bracketed names stand for VariableExpander.Key values, and keeps it as
 * an alternating list of literal strings and parsed keys. It turns that list back into text in two
 * ways: GetString replaces each key with expander.ConvertKey output, while Serialize and Dexpand
 * write each key back inside brackets. Deserialize, which the string constructor also runs, has to
 * run first, because the atom list is only built there. Parsing, serializing and expansion all
 * reuse one StringBuilder as scratch space.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;


namespace President.Models
{
	/// <summary>
	/// テキスト変換可能に拡張が行われた文字列を扱うモデルです
	/// 次のような文字列を渡すことで、 {{ something_to_expand }} || {{ something_to_expand }}のようになる
	/// 
	/// I have pen, [Pineapple], [Apple], and [Pen]...
	/// [Green], yeah! and, [Red], oh, too.
	/// 
	/// ※[]の中がexpandableな文字列で、変換対象を表す。
	/// </summary>
	public class ExpandableString : IObjSerializable, IObjDeserializable
	{

		/// <summary>
		/// Atoms alternate between text and key, and the list starts and ends with a text atom that
		/// may be empty: "a[X]b" gives "a", X, "b", and "[X]" gives "", X, "".
		/// </summary>
		List<object> m_atoms;
		StringBuilder m_builder;

		public ExpandableString ()
		{
		}

		/// <summary>
		/// ExpandableStringのParserです。
		/// サーバからのObjを経由しない場合は、引数に渡した文字列のパースを行ってからオブジェクトを構成するためにこのコンストラクタを呼んでください
		/// </summary>
		/// <param name="str">ExpandableString文法に則った文字列</param>
		public ExpandableString (string str)
		{
			(this as IObjDeserializable).Deserialize (new SerializationContext (), new DeserializationRoot (str));
		}

		#region IObjSerializable implements

		object IObjSerializable.Serialize (SerializationContext ctx)
		{
			m_builder = m_builder ?? new StringBuilder ();
			m_builder.Length = 0;

			foreach (var atom in m_atoms.Select (x => Dexpand (x))) {
				m_builder.Append (atom);
			}

			return m_builder.ToString ();
		}

		#endregion

		#region IObjDeserializable implements

		void IObjDeserializable.Deserialize (SerializationContext ctx, IDeserializationRoot o)
		{
			if (!o.isString) {
				throw new System.InvalidOperationException ();
			}
			string tplt = o.stringValue;
			
			var atms = new List<object> ();
			bool bracketing = false;
			
			m_builder = m_builder ?? new StringBuilder ();
			m_builder.Length = 0;

			// Outside brackets, '[' closes the pending text atom and ']' is an error. Inside
			// brackets, ']' parses the pending name as a Key and a nested '[' is an error.
			for (int i = 0; i < tplt.Length; i++) {
				
				if (!bracketing) {
					if (tplt [i] == '[') {
						atms.Add (m_builder.ToString ());
						m_builder.Length = 0;
						bracketing = true;
					} else {
						if (tplt [i] == ']') {
							throw new System.InvalidOperationException ();
						} else {
							m_builder.Append (tplt [i]);
						}
					}
				} else {
					if (tplt [i] == ']') {
						// Enum.Parse throws for a name that is not a Key member, so one unknown
						// name fails the whole parse.
						atms.Add (System.Enum.Parse (typeof(VariableExpander.Key),  m_builder.ToString ()));
						m_builder.Length = 0;
						bracketing = false;
					} else {
						if (tplt [i] == '[') {
							throw new System.InvalidOperationException ();
						} else {
							m_builder.Append (tplt [i]);
						}
					}
				}

			}
			// An unclosed bracket throws. Otherwise the trailing text, even if empty, becomes the
			// last atom.
			if (bracketing) {
				throw new System.InvalidOperationException ();
			} else {
				atms.Add (m_builder.ToString ());
			}
			m_atoms = atms;
		}

		#endregion

		public string GetString (VariableExpander expander)
		{
			m_builder = m_builder ?? new StringBuilder ();
			m_builder.Length = 0;

			foreach (var atom in m_atoms.Select (x => Expand (x, expander))) {
				m_builder.Append (atom);
			}
			
			return m_builder.ToString ();

		}


		#region Internal utilities

		protected string Expand (object atom, VariableExpander expander)
		{
			if (atom is string) {
				return atom as string;
			} else {
				//Variable Expader keysが入っている
				return expander.ConvertKey ((VariableExpander.Key)(int)atom);
			}
		}

		#endregion


		public string Dexpand ()
		{
			return m_atoms.Select (x => Dexpand (x)).Inject<string, string> (string.Empty, (s, r) => s + r);
		}

		protected string Dexpand (object atom)
		{
			if (atom is string) {
				return atom as string;
			} else {
				return string.Format ("[{0}]", atom.ToString());
			}
		}
	}
}
