/*
 * One tag/info pair used as a list item of CSinkExtendParamInfo; both strings start null.
 */
namespace Quarovan.WPFLibCore {
    public class CSinkExtendParamListInfo {
        private string m_tag;
        private string m_info;

        public string Tag { get { return m_tag; } set { m_tag = value; } }
        public string Info { get { return m_info; } set { m_info = value; } }
    }
}
