/*
 * Holds a raw Direct3D 10 effect technique pointer, zero until Attach, and exposes it through
 * Technique; Attach overwrites it without releasing anything.
 */
using System;

namespace Quarovan.WPFLibCore {
    public class CD3D10EffectTechnique {
        private IntPtr m_pEffectTechnique;
        public CD3D10EffectTechnique() {
            m_pEffectTechnique = IntPtr.Zero;
        }

        public void Attach(IntPtr technique) {
            m_pEffectTechnique = technique;
        }

        public IntPtr Technique { get { return m_pEffectTechnique; } }
    }
}
