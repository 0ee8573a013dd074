// Stand-in for BestHTTP's HTTPMethods, written from the callers (AssetDownloader sends GET only).
namespace BestHTTP
{
	public enum HTTPMethods
	{
		Get,
	}
}
