/*
 * Gives the scene image variable model a long-valued EndPosition attribute, defaulting to zero and
 * converted by TimeToLongConverter. The class reports SceneImageVariableExtViewModel as its target
 * view model name.
 */
using System;
using System.Runtime.CompilerServices;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Converters;
using Quarovan.WPFLib.Model;
using Quarovan.WPFLib.Model.PhotoMovie;

namespace FilterStudio.Models
{
    public class SceneImageVariableExt : SceneImageVariable
    {
        private IAttribute _endposition;
        public SceneImageVariableExt()
        {
            _endposition = CreateObjectAttribute("EndPosition", new TimeToLongConverter(), typeof(long), (long)(0));
        }

        public long EndPosition
        {
            get { return (long)_endposition.TargetObject; }
            set { _endposition.TargetObject = value; }
        }

        public override String TargetViewModel
        {
            get { return "SceneImageVariableExtViewModel"; }
        }
    }
}
