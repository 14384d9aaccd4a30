/*
 * Describes one parameter entry by SinkExtendParamType, tag and info text, with an optional array
 * of tag/info items. No field gets a default, so the strings and List start null.
 */
using System;
using System.Collections.Generic;

namespace Quarovan.WPFLibCore {
    public class CSinkExtendParamInfo {
        private SinkExtendParamType m_type;
        private string m_tag;
        private string m_info;
        private CSinkExtendParamListInfo[] m_list;

        public SinkExtendParamType Type { get { return m_type; } set { m_type = value; } }
        public string Tag { get { return m_tag; } set { m_tag = value; } }
        public string Info { get { return m_info; } set { m_info = value; } }
        public CSinkExtendParamListInfo[] List { get { return m_list; } set { m_list = value; } }
    }
}
