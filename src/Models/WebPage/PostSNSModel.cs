/*
 * Holds three deserialized strings for posting to SNS: a package name, a URL in the target app's
 * format and a store URL. The store URL is for when the app cannot be used. All three are exposed
 * as read-only properties and are set only through the "package", "url" and "storeUrl" fields.
 */
using UnityEngine;
using System;
using President.Models.Defs;

namespace President.Models.WebPage
{
    /// <summary>
    /// SNS投稿に関わるURL、PackageNameを管理するよ
    /// </summary>
    public class PostSNSModel
    {
        [President.SerializableField("package", "対象AppPcakageName")]
        protected string m_package;
        [President.SerializableField("url", "対象Appフォーマットにあったurl")]
        protected string m_url;
        [President.SerializableField("storeUrl", "駄目だった時のストアURL")]
        protected string m_storeUrl;

        /// <summary>
        /// 対象のアプリケーションPckageName
        /// </summary>
        public string package { get { return m_package; } }

        /// <summary>
        /// 対象のアプリケーションでURLを起動する時のフォーマット
        /// </summary>
        public string url { get { return m_url; } }

        /// <summary>
        /// アプリケーションがなかった時のストアへのURL
        /// </summary>
        public string storeUrl { get { return m_storeUrl; } }
    }
}
