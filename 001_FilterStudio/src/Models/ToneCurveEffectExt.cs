/*
 * Subclasses the tone curve effect only to report ToneCurveEffectExtViewModel as its target view
 * model name.
 */
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Model;
using Quarovan.WPFLib.Model.PhotoMovie;

namespace FilterStudio.Models
{
    public class ToneCurveEffectExt : ToneCurveEffect
    {
        public override string TargetViewModel
        {
            get { return "ToneCurveEffectExtViewModel"; }
        }
    }
}
