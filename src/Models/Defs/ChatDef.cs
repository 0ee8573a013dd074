/*
 * Holds the translated message templates for one chat kind. The static properties social and multi
 * build a new reference to id 1 and id 2 each time they are read.
 */
using UnityEngine;


namespace President.Models.Defs
{
	/// <summary>
	/// チャットvalueの定義マスタ
	/// </summary>
	[StaticSerializable]
	public class ChatDef : Def<ChatDef>, IStaticSerializable
	{
		void IStaticSerializable.Deserialize(SerializationContext ctx, IDeserializationRoot dic)
		{
			ObjSerializer.DeserializeFields(ctx, this, dic);
		}

		/// <summary>
		/// e.g. id:1    :SNS:「{0}が解放されました!」「」「」
		/// </summary>
		[SerializableField("Templates")]
		protected TranslateModel[] m_templates;

		/// <summary>
		/// ソーシャル用のチャット定義
		/// </summary>
		public static Def<ChatDef>.Ref social {get{ return new Def<ChatDef>.Ref(1); }}

		/// <summary>
		/// 通信対戦のチャット
		/// </summary>
		public static Def<ChatDef>.Ref multi {get{ return new Def<ChatDef>.Ref(2); }}

		/// <summary>
		/// Returns the loaded array itself, so changes to it alter the definition.
		/// </summary>
		public TranslateModel[] templates => this.m_templates;
	}
}
