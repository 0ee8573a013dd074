using System;
using System.Collections.Generic;
using UnityEngine;

namespace President.Models {
	public abstract class SerializableAsset {
		#region メソッド

		public abstract string GetPath(string name);
		#endregion
		#region コンストラクタ

		protected SerializableAsset()
		{
		}
		#endregion

		/// <summary>
		/// アセット名。
		/// </summary>
		public string name
		{
			get;
			set;
		}

	}

	public abstract class SerializableAsset<T> : SerializableAsset  where T : SerializableAsset, new() {
		#region static インスタンス変数

		private static Dictionary<string, WeakReference> s_table = new Dictionary<string, WeakReference>();
		#endregion
		#region static メソッド

		
		/// <summary>
		/// アセットテーブルを解放する。
		/// </summary>
		public static void Flush()
		{
			s_table.Clear();
		}

		private static string LoadText(string name)
		{
			T instance = new T();
			TextAsset textAsset = (TextAsset)UnityEngine.Resources.Load(instance.GetPath(name), typeof(TextAsset));
			string text = (textAsset != null) ? textAsset.text : null;
			Resources.UnloadAsset(textAsset);

			return text;
		}

		/// <summary>
		/// アセットが存在するかどうかを返す。
		/// </summary>
		public static bool Contains(string name)
		{
			return LoadText(name) != null;
		}
		
		/// <summary>
		/// アセットを返す。
		/// </summary>
		public static T Get(string name)
		{
			if(string.IsNullOrEmpty(name)) {
				return null;
			}

			WeakReference wr = null;
			s_table.TryGetValue(name, out wr);

			if(wr != null && wr.IsAlive) {
				return (T)wr.Target;
			} else if(wr != null) {
				s_table.Remove(name);
				#if DEBUG
				Debugger.Log("remove " + name);
				#endif
			}

			string text = LoadText(name);
			if(text == null){ // ファイル読み込み失敗
				return null;
			}

			T obj = Serializer.jsonSerializer.Deserialize<T>(text);
			obj.name = name;
			wr = new WeakReference(obj);
			s_table[name] = wr;
			#if DEBUG
			Debugger.Log("load " + name);
			#endif
			
			return (T)wr.Target;
		}
		#endregion

		public override string ToString()
		{
			return String.Format("{0} : {1}", GetType(), name);
		}

		#region インナークラス

		public class Ref : IObjSerializable, IObjDeserializable {
			#region 静的関数
			//json schema用
			public static object GetSchema(){
				return typeof(string);
			}
			#endregion

			#region メソッド

			object IObjSerializable.Serialize(SerializationContext ctx){
				return m_name;
			}
		
			void IObjDeserializable.Deserialize(SerializationContext ctx, IDeserializationRoot o){
				m_name = o.stringValue;
			}

			public string name
			{
				get
				{
					return m_name;
				}
			}
			
			public T value
			{
				get
				{
					return SerializableAsset<T>.Get(m_name);
				}
			}

			public override string ToString ()
			{
				return String.Format("{0} : {1}", GetType(), m_name);
			}
			#endregion
			#region コンストラクタ
			
			public Ref()
			{
			}
			
			public Ref(string name)
			{
				m_name = name;
			}
			#endregion
			#region インスタンス変数

			private string m_name;
			#endregion
		}
		#endregion
	} // public abstract class SerializableAsset<T> : SerializableAsset
} // namespace President.Models
