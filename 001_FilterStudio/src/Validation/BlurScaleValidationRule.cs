/*
 * Validates a blur scale: input that is not a double is rejected as illegal and negatives as too
 * low, so zero and any positive double pass.
 */
using System.Globalization;
using System.Windows.Controls;

namespace FilterStudio.Validation
{
    public class BlurScaleValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (value is double)
            {
                double scale = (double)value;
                // Zero is allowed: 0 passes, while -0.5 fails with LowerValue.
                if (scale < 0)
                {
                    return new ValidationResult(false, "LowerValue");
                }
            }
            else
            {
                return new ValidationResult(false, "IllegalValue");
            }
            return ValidationResult.ValidResult;
        }
    }
}
