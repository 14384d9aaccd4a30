/*
 * Adds an EndPosition attribute to the image variable model, held as a long and converted by
 * TimeToLongConverter. The class names ImageVariableExtViewModel as its target view model.
 */
using System;
using System.Runtime.CompilerServices;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Converters;
using Quarovan.WPFLib.Model;
using Quarovan.WPFLib.Model.PhotoMovie;

namespace FilterStudio.Models
{
    public class ImageVariableExt : ImageVariable
    {
        private IAttribute _endposition;
        public ImageVariableExt()
        {
            _endposition = CreateObjectAttribute("EndPosition", new TimeToLongConverter(), typeof(long), (long)(0));
        }

        public long EndPosition
        {
            // The getter unboxes TargetObject, which works only while the attribute holds a long,
            // as the zero default does.
            get { return (long)_endposition.TargetObject; }
            set { _endposition.TargetObject = value; }
        }

        public override String TargetViewModel
        {
            get { return "ImageVariableExtViewModel"; }
        }
    }
}
