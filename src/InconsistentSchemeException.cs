/*
 * Exceptions for serialized data that does not match the expected scheme. Each one carries its
 * SerializationContext, and Message joins a subclass's summary with the stack trace under a
 * separator line.
 */
using System;

namespace President
{
	public abstract class InconsistentSchemeException : Exception
	{
		public SerializationContext context;
		protected abstract string CreateMessage ();

		public InconsistentSchemeException (SerializationContext context){
			this.context = context;
		}

		public override string Message 
		{ 
			get 
			{
				// StackTrace is filled in only once the exception has been thrown, so before that
				// the detail part comes out empty.
				return string.Format ("{0}\n============\n{1}", CreateMessage (), CreateDetailedMessage ());
			}
		}

		private string CreateDetailedMessage(){
			return StackTrace;
		}

	}

	public class FieldNotFoundException : InconsistentSchemeException {
		public Type type;
		public string field;

		public FieldNotFoundException(SerializationContext context ,Type type, string field) : base(context){
			this.type = type;
			this.field = field;
		}
		protected override string CreateMessage () {
			// The message says that field is not set on type.
			return string.Format ("{0}に{1}がセットされていません", type, field);
		}
	}

	public class SubClassNotFoundException : InconsistentSchemeException {
		public Type type;
		public object label;

		public SubClassNotFoundException(SerializationContext context ,Type type, object label) : base(context){
			this.type = type;
			this.label = label;
		}

		protected override string CreateMessage () {
			// The message says label names an invalid subclass for type.
			return string.Format ("{0}に対して不正なサブクラス({1})が指定されています", type, label);
		}
	}
}
