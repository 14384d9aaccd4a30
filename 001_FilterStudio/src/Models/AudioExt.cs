/*
 * Extends the audio model with an EndPosition attribute, stored as a long through a time
 * converter, and reports AudioExtViewModel as its target view model name.
 */
using System;
using System.Runtime.CompilerServices;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Converters;
using Quarovan.WPFLib.Model;
using Quarovan.WPFLib.Model.PhotoMovie;

namespace FilterStudio.Models
{
    public class AudioExt : Audio
    {
        private IAttribute _endposition;

        public AudioExt()
        {
            // The default is cast to long so the getter's unboxing succeeds; a boxed int would
            // throw an InvalidCastException there.
            _endposition = CreateObjectAttribute("EndPosition", new TimeToLongConverter(), typeof(long), (long)(0));
        }

        public long EndPosition
        {
            get { return (long)_endposition.TargetObject; }
            set { _endposition.TargetObject = value; }
        }

        public override String TargetViewModel
        {
            get { return "AudioExtViewModel"; }
        }
    }
}
