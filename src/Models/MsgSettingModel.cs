/*
 * Connection settings for the message node servers: a host list and an access token.
 * MsgSocialSettingModel adds a visitor list.
 */
using System.Collections.Generic;
using System.Linq;

namespace President.Models
{
    public class MsgSettingModel : IHasMultiPlaySetting
    {
        [SerializableField("urls", "接続するNodeServerのurllist")]
        protected List<string> m_hosts;
        public List<string> hosts { get { return m_hosts; } }

        /// <summary>
        /// First throws when the host list is empty.
        /// </summary>
        public string host { get { return m_hosts.First(); } }
        /// <summary>
        /// Rotates through the hosts by retry count: with 3 hosts, retry 4 uses index 1.
        /// </summary>
        public string GetHost(int retryCount) { return m_hosts[retryCount % m_hosts.Count]; }

        [SerializableField("token", "token")]
        protected string m_token;
        public string token
        {
            get { return m_token; }
        }

    }

    public class MsgSocialSettingModel : MsgSettingModel
    {

        /// <summary>
        /// May be missing from the data, in which case visitors returns null.
        /// </summary>
        [TemporaryOptional]
        [SerializableField("visitors")]
        private List<VisitorModel> m_visitors;
        public List<VisitorModel> visitors { get { return m_visitors; } }

    }

}
