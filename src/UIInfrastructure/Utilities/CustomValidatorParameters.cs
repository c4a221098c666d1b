/*
 * Defines the parameter objects that BoardValidationRule hands its work to: an abstract base with
 * a Validate contract and an error-message slot, and a subclass that runs a caller-supplied
 * CustomDelegate. Deriving from FrameworkElement gives these objects the GetValue and SetValue
 * needed for their dependency properties.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace BoardUtilities
{
    public abstract class BoardValidationParameters : FrameworkElement
    {
        public abstract ValidationResult Validate(Object value, CultureInfo cultureInfo);
        private String _errorMessage;

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; }
        }
    }

    public class CustomValidatorParameters : BoardValidationParameters
    {

        public static readonly DependencyProperty CustomDelegateProperty =
            DependencyProperty.Register("CustomDelegate", typeof(CustomDelegate), typeof(CustomValidatorParameters),
            new UIPropertyMetadata(null));

        public CustomValidatorParameters()
        {
        }

        public CustomDelegate CustomDelegate
        {
            get
            {
                return (CustomDelegate)GetValue(CustomDelegateProperty);
            }
            set
            {
                SetValue(CustomDelegateProperty, value);
            }
        }

        /// <summary>
        /// The delegate's ValidationResult is returned unchanged. With no delegate, every value
        /// passes.
        /// </summary>
        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            if (CustomDelegate != null)
            {
                return CustomDelegate(value);
            }

            return new ValidationResult(true, null);
        }
    }
}
