/*
 * Adapts a WPF ValidationRule to a swappable BoardValidationParameters object. Validate forwards
 * the value and culture to whichever parameters object is currently set. With none set, it reports
 * every value as valid.
 */
using System.Globalization;
using System.Windows.Controls;

namespace BoardUtilities
{
    public class BoardValidationRule : ValidationRule, IBoardValidationRule
    {
        private BoardValidationParameters _boardValidationParameters;
        public BoardValidationParameters BoardValidationParameters
        {
            get { return _boardValidationParameters; }
            set { _boardValidationParameters = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (BoardValidationParameters != null)
            {
                return BoardValidationParameters.Validate(value, cultureInfo);
            }

            return new ValidationResult(true, null);
        }
    }
}
