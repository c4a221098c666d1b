/*
 * Adds string length limits to a TextBox through attached MinLength and MaxLength properties. A
 * change to either runs the shared controller flow, which builds a StringRangeValidationParameters
 * from both current values. That object is installed on the Text binding's BoardValidationRule.
 * Validation rejects non-strings and hands the length check to Checkers.StringRangeChecker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using BoardUtilities.Globalization;

namespace BoardUtilities
{
    public static class StringValidator
    {
        /// <summary>
        /// An unset limit falls back to the widest UInt32 value on that side, 0 for the minimum and
        /// UInt32.MaxValue for the maximum.
        /// </summary>
        public static readonly DependencyProperty MinLengthProperty = DependencyProperty.RegisterAttached("MinLength", typeof(UInt32), typeof(StringValidator),
            new UIPropertyMetadata(UInt32.MinValue, OnAttachedPropertyChanged));
        public static readonly DependencyProperty MaxLengthProperty = DependencyProperty.RegisterAttached("MaxLength", typeof(UInt32), typeof(StringValidator),
            new UIPropertyMetadata(UInt32.MaxValue, OnAttachedPropertyChanged));

        public static UInt32 GetMinLength(DependencyObject obj)
        {
            return (UInt32)obj.GetValue(MinLengthProperty);
        }

        public static void SetMinLength(DependencyObject obj, UInt32 value)
        {
            obj.SetValue(MinLengthProperty, value);
        }

        public static UInt32 GetMaxLength(DependencyObject obj)
        {
            return (UInt32)obj.GetValue(MaxLengthProperty);
        }

        public static void SetMaxLength(DependencyObject obj, UInt32 value)
        {
            obj.SetValue(MaxLengthProperty, value);
        }

        /// <summary>
        /// Shared by every TextBox that uses these properties. The controller keeps no per-control
        /// state.
        /// </summary>
        private static BoardAttachedValidatorController validator = new StringValidationController();

        public static void OnAttachedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            validator.OnAttachedPropertyChanged(obj, e);
        }
        
    }

    public class StringValidationController : BoardAttachedValidatorController
    {
        /// <summary>
        /// Both limits are read together at call time, so a change to one still carries the other's
        /// current value.
        /// </summary>
        protected override BoardValidationParameters GetValidationParameters(TextBox tb)
        {
            BoardValidationParameters parameters = new StringRangeValidationParameters();

            ((StringRangeValidationParameters)parameters).MinimumLength = (UInt32)tb.GetValue(StringValidator.MinLengthProperty);
            ((StringRangeValidationParameters)parameters).MaximumLength = (UInt32)tb.GetValue(StringValidator.MaxLengthProperty);

            return parameters;
        }
    }
    public class StringRangeValidationParameters : BoardValidationParameters
    {
        /// <summary>
        /// These are registered as attached properties, but this class reads and writes them only
        /// through the instance wrappers below.
        /// </summary>
        public static readonly DependencyProperty MinimumLengthProperty =
            DependencyProperty.RegisterAttached("MinimumLength", typeof(UInt32), typeof(StringRangeValidationParameters),
            new UIPropertyMetadata(UInt32.MinValue));

        public static readonly DependencyProperty MaximumLengthProperty =
            DependencyProperty.RegisterAttached("MaximumLength", typeof(UInt32), typeof(StringRangeValidationParameters),
            new UIPropertyMetadata(UInt32.MaxValue));

        public UInt32 MinimumLength
        {
            get
            {
                return (UInt32)GetValue(MinimumLengthProperty);
            }
            set
            {
                SetValue(MinimumLengthProperty, value);
            }
        }

        public UInt32 MaximumLength
        {
            get
            {
                return (UInt32)GetValue(MaximumLengthProperty);
            }
            set
            {
                SetValue(MaximumLengthProperty, value);
            }
        }

        /// <summary>
        /// The type test comes first. A null value or a non-string such as an int fails here with
        /// the type message before any length check.
        /// </summary>
        public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (!(value is String))
            {
                return new ValidationResult(false, Localize.Me("Value must be of type string"));
            }
            // Whether the bounds are inclusive is decided by Checkers.StringRangeChecker, and its
            // result is returned unchanged.
            return Checkers.StringRangeChecker(value as String, MinimumLength, MaximumLength);
        }
    }
}
