/*
 * Plain record of which graphics and media subsystems were initialised, whether WARP is in use,
 * and the Direct3D 10 device name. Every flag starts false and the name starts empty, and the
 * setters store values without checks.
 */
namespace Quarovan.WPFLibCore {
    public class CDXDInfo {
        private bool m_bInitD3D10;
        private bool m_bRunningWarp; //Warp 
        private bool m_bInitD2D;
        private bool m_bInitDWrite;
        private bool m_bInitMF;
        private string m_strD3D10Device;

        public CDXDInfo() {
            m_bInitD3D10 = false;
            m_bRunningWarp = false;
            m_bInitD2D = false;
            m_bInitDWrite = false;
            m_bInitMF = false;
            // Empty rather than null, so callers can read the name before it is set.
            m_strD3D10Device = "";
        }
        public bool IsInitD3D10 { get { return m_bInitD3D10; } set { m_bInitD3D10 = value; } }
        public bool IsRunningWarp { get { return m_bRunningWarp; } set { m_bRunningWarp = value; } }
        public bool IsInitD2D { get { return m_bInitD2D; } set { m_bInitD2D = value; } }
        public bool IsInitDWrite { get { return m_bInitDWrite; } set { m_bInitDWrite = value; } }
        public bool IsInitMF { get { return m_bInitMF; } set { m_bInitMF = value; } }
        public string D3D10Device { get { return m_strD3D10Device; } set { m_strD3D10Device = value; } }
        
    }
}
