/*
 * Holds a raw pointer to a Direct3D 10 effect scalar-array variable, set by Attach and zero until
 * then.
 */
using System;

namespace Quarovan.WPFLibCore {
    public class CD3D10EffectScalarArrayVar {
        private IntPtr m_pVar;
        private static unsafe char* s_pMyClass;
        public CD3D10EffectScalarArrayVar() {
            m_pVar = IntPtr.Zero;
        }
        public void Attach(IntPtr pVar) {
            m_pVar = pVar;
        }
    }
}
