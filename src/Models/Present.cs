/*
 * Base for presents whose concrete class is chosen by the serialized type string. After
 * deserialization the raw value string is parsed into value, and subclasses may parse it
 * differently.
 */
using System;

namespace President.Models
{
	[SuperClass(typeof(PresentType), "type", SuperClassAttribute.Type.STRING)]
	public abstract class Present : IDeserializationHandler
	{
		public abstract string name { get; }
		public abstract SpriteRepresentation icon { get; }
		[SerializableField("value")] protected string data;
		public long value { get; protected set; }

		protected Present(){}

		void IDeserializationHandler.OnDeserialize()
		{
			OnDeserialize();
		}
		protected virtual void OnDeserialize()
		{
			value = long.Parse(data);
		}
	}
}
