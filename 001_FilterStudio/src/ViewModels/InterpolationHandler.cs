/*
 * Chooses an interpolator for a parameter type and supplies the double one, which maps a position
 * onto a curve through three values: min at 0, center at 0.5 and max at 1. GetInterpolation
 * creates a new instance per call and returns null for types it does not handle. Both
 * DoubleInterpolation methods use the same formula, one for invariant-culture text and one for
 * boxed doubles.
 */
using System;
using Quarovan.WPFLib.Common;
using Quarovan.WPFLib.Common.PhotoMovie;
using System.Windows;
namespace FilterStudio.ViewModels
{
    public static class InterpolationHandler
    {
        #region 補間クラス取得メソッド
        public static IInterpolation GetInterpolation(Type type)
        {
            // IsAssignableFrom asks whether a double fits in type, so object and the interfaces
            // Double implements also match, and because this test comes first they get
            // DoubleInterpolation.
            if (type.IsAssignableFrom(typeof(Double)))
            {
                return new DoubleInterpolation();
            }
            else if (type.IsAssignableFrom(typeof(DesignColor)))
            {
                return new DesignColorInterpolation();
            }
            return null;
        }
        #endregion

    }
    #region Double補間クラス
    public class DoubleInterpolation : IInterpolation
    {
        #region IInterpolation メンバ
        public object GetValueString(double pos, string min, string max, string center)
        {
            if (min == null) throw new PhotoMovieException(CommonErrors.InvalidParameterType, "min", this.GetType());
            if (max == null) throw new PhotoMovieException(CommonErrors.InvalidParameterType, "max", this.GetType());
            if (center == null) throw new PhotoMovieException(CommonErrors.InvalidParameterType, "center", this.GetType());
                        
            // Invariant culture keeps "1.5" meaning the same on systems with a comma decimal
            // separator; text that does not parse throws from double.Parse.
            double dmin = double.Parse(min, System.Globalization.CultureInfo.InvariantCulture);
            double dmax = double.Parse(max, System.Globalization.CultureInfo.InvariantCulture);
            double dcenter = double.Parse(center, System.Globalization.CultureInfo.InvariantCulture);
            // Two linear halves: with min 0, center 10 and max 30, pos 0.25 gives 0 + 10 × 0.25 ×
            // 2 = 5 and pos 0.75 gives 10 + 20 × 0.25 × 2 = 20. pos is not clamped, so values
            // outside 0 to 1 extrapolate.
            if (pos < 0.5)
            {
                return dmin + (dcenter - dmin) * pos * 2;
            }
            else
            {
                return dcenter + (dmax - dcenter) * (pos - 0.5) * 2;
            }
        }
        public object GetValue(double pos, object min, object max, object center)
        {
            if (min == null) throw new PhotoMovieException(CommonErrors.InvalidParameterType, "min", this.GetType());
            if (max == null) throw new PhotoMovieException(CommonErrors.InvalidParameterType, "max", this.GetType());
            if (center == null) throw new PhotoMovieException(CommonErrors.InvalidParameterType, "center", this.GetType());

            // A boxed int or float is rejected here rather than converted.
            if (!(min is double) || !(max is double) || !(center is double))
            {
                throw new PhotoMovieException(FilterErrors.InvalidInterpolationParameter, "min:" + min.GetType().FullName + "/max:" + max.GetType().FullName + "/center:" + center.GetType().FullName, this.GetType());
            }
            double dmin = (double)min;
            double dmax = (double)max;
            double dcenter = (double)center;
            if (pos < 0.5)
            {
                return dmin + (dcenter - dmin) * pos * 2;
            }
            else
            {
                return dcenter + (dmax - dcenter) * (pos - 0.5) * 2;
            }
        }
        #endregion
    };
    #endregion
}
