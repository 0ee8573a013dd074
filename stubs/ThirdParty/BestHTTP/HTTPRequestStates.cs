// Stand-in for BestHTTP's HTTPRequestStates, written from the callers (they test for Error).
namespace BestHTTP
{
	public enum HTTPRequestStates
	{
		/// <summary>Created, not sent yet.</summary>
		Initial,
		/// <summary>Sent, no answer yet.</summary>
		Processing,
		/// <summary>An answer arrived (of any status code).</summary>
		Finished,
		/// <summary>No answer: see HTTPRequest.Exception.</summary>
		Error,
	}
}
