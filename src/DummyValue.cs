/*
 * Builds dummy instances of a requested type by reflection. Def types are picked from the values
 * their static GetAll returns, Ref types read Reference from a Def of their declaring type,
 * SuperClassAttribute types are replaced by a registered subclass, and other types use their
 * parameterless constructor and an optional CustomDummyAttribute generator.
 */
using System;
using System.Reflection;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

namespace President {
	/// <summary>
	/// ダミー値です
	/// 基本は、デフォルトコンストラクタの値になり、CustomDummyAttributeを利用する事で、一定のルールで生成出来ます
	/// </summary>
	public class DummyValue {
		/// <summary>
		/// Subclasses whose SubClassAttribute label, as a string, matches one of these are never
		/// chosen.
		/// </summary>
		static string[] s_invalidSubClasses = new string[] {"NONE", "DUMMY", "DEFAULT"};
		/// <summary>
		/// ダミーの生成
		/// </summary>
		public static T Create<T>() {
			return (T)Create(typeof(T));
		}
		/// <summary>
		/// ダミーの生成
		/// </summary>
		public static object Create(Type t) {
			if(typeof(Def).IsAssignableFrom(t)) {
				return CreateDef(t);
			} else if(typeof(Ref).IsAssignableFrom(t)) {
				return Reference(CreateDef(t.DeclaringType));
			} else if(t.GetCustomAttributeOnSelf<SuperClassAttribute>() != null) {
				var cs = SubClassTable.GetClasses(t.GetCustomAttributeOnSelf<SuperClassAttribute>().targetEnum);
				var subclass = cs.Where(x => s_invalidSubClasses.All(y => y != x.GetCustomAttribute<SubClassAttribute>().label.ToString())).Choose();
				return CreateNormal(subclass);
			} else {
				return CreateNormal(t);
			}
		}

		/// <summary>
		/// リファレンスから、Def本体にします
		/// </summary>
		static object Reference(object o) {
			return o.GetType().GetProperty("Reference").GetValue(o,null);
		}

		/// <summary>
		/// Defは、専用のルールで（Table内の値から選ぶ）
		/// </summary>
		static object CreateDef(Type t) {
			// GetAll must be a public static parameterless method on t, and its result is used as
			// a sequence.
			var list = t.GetMethod("GetAll").Invoke(null,null) as IEnumerable;
			return list.Cast<object>().Choose();
		}

		/// <summary>
		/// 通常のルールで
		/// </summary>
		static object CreateNormal(Type t) {
			var obj = Activator.CreateInstance(t);
			foreach(var it in t.GetMethods(BindingFlags.NonPublic|BindingFlags.Static)) {
				if(it.GetAttribute<CustomDummyAttribute>() != null) {
					var num = it.GetParameters().Length;
					// A parameterless generator replaces the constructed object, while a
					// one-parameter generator receives it to modify in place.
					if(num == 0) {
						obj = it.Invoke(null,null);
					} else if(num == 1) {
						it.Invoke(null,new object[]{obj});
					} else {
						throw new InvalidOperationException("invalid dummy generator");
					}
					// Only the first marked method found is used.
					break;
				}
			}

			return obj;
		}
	}
}
