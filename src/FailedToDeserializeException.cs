/*
 * Wraps a deserialization failure with a captured serialization context; ToString prints that
 * context, a blank line, then the stored exception.
 */
using System;

namespace President
{
	public class FailedToDeserializeException : Exception
	{

		public CapturedSerializationContext context;
		public Exception exception;

		public FailedToDeserializeException (SerializationContext context, Exception exception)
		{
			this.context = new CapturedSerializationContext (context);
			this.exception = exception;
		}

		public override string ToString ()
		{
			return string.Format ("{0}\n\n{1}", context, exception);
		}
	}
}
