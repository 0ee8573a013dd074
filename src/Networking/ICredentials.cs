/*
 * Credential contract supplying API and asset host strings and a dontEncrypt flag.
 */
using UnityEngine;

namespace President.Networking
{
    /// <summary>
    /// 認証に必要な鍵データのインターフェイス
    /// </summary>
	public interface ICredentials
    {
        string apiHost { get; }
        string assetHost { get; }
        bool dontEncrypt { get; }
    }
}
