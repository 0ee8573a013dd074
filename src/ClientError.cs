using System;

namespace President
{
	/// <summary>
	/// An Error the client raises itself (id 0), optionally with the exception behind it.
	/// </summary>
	public class ClientError : Error
	{
		public Exception exception { get; private set; }

		public ClientError(string message, ErrorType type, bool updateRequest = false, Exception exception = null)
			: base(0, message, null, type, updateRequest)
		{
			this.exception = exception;
		}

		public override string ToString()
		{
			return exception == null ? base.ToString() : base.ToString() + "\n" + exception;
		}
	}
}
