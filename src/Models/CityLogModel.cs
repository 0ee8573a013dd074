/*
 * Serialized list of city log entries, with an optional banner path and page path.
 */
using System.Collections.Generic;
using Message;

namespace President.Models
{
    public class CityLogModel
    {
        [SerializableField("banner"), Optional]
        protected string m_bannerPath;

        [SerializableField("url"), Optional]
        protected string m_pagePath;

        [SerializableField("logs")]
        protected List<LogModel> m_logs = new List<LogModel>();

        public CityLogModel()
        {
        }

        public List<LogModel> logs { get{ return m_logs;  } }

        public string bannerPath { get { return m_bannerPath; } }

        /// <summary>
        /// A missing url falls back to "/news". An empty string is returned unchanged.
        /// </summary>
        public string pagePath { get { return ( m_pagePath == null ) ? "/news" : m_pagePath; } }
    }
}
