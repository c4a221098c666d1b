/*
 * Gives a TextBox numeric range checking through attached Minimum and Maximum properties. Changing
 * either one runs the shared controller flow. That flow builds a NumberValidationParameters from
 * both current values and installs it on the Text binding's BoardValidationRule. Validation
 * converts the value to double and rejects anything that fails conversion or reaches or passes a
 * bound.
 */
using System;
using System.Windows;
using BoardUtilities.Globalization;
using System.Windows.Controls;

namespace BoardUtilities
{
    public static class MinMaxValidator
    {
        /// <summary>
        /// The defaults are the extremes of double, so a TextBox that sets only one bound is
        /// effectively open on the other side.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.RegisterAttached("Minimum", typeof(Double), typeof(MinMaxValidator),
            new UIPropertyMetadata(Double.MinValue, OnAttachedPropertyChanged));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.RegisterAttached("Maximum", typeof(Double), typeof(MinMaxValidator),
            new UIPropertyMetadata(Double.MaxValue, OnAttachedPropertyChanged));

        public static Double GetMinimum(DependencyObject obj)
        {
            return (Double)obj.GetValue(MinimumProperty);
        }

        public static void SetMinimum(DependencyObject obj, Double value)
        {
            obj.SetValue(MinimumProperty, value);
        }

        public static Double GetMaximum(DependencyObject obj)
        {
            return (Double)obj.GetValue(MaximumProperty);
        }

        public static void SetMaximum(DependencyObject obj, Double value)
        {
            obj.SetValue(MaximumProperty, value);
        }


        /// <summary>
        /// A single controller serves every TextBox. Each Minimum or Maximum change rebuilds the
        /// parameters from both attached values, so setting them in either order ends with both
        /// applied.
        /// </summary>
        private static BoardAttachedValidatorController validator = new NumberValidationController();

        public static void OnAttachedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            validator.OnAttachedPropertyChanged(obj, e);
        }
    }
    public class NumberValidationController : BoardAttachedValidatorController
    {
        /// <summary>
        /// Both bounds are read off the TextBox at call time, so the new parameters always carry
        /// the latest pair together.
        /// </summary>
        protected override BoardValidationParameters GetValidationParameters(TextBox tb)
        {
            BoardValidationParameters parameters = new NumberValidationParameters();

            ((NumberValidationParameters)parameters).MinValue = (Double)tb.GetValue(MinMaxValidator.MinimumProperty);
            ((NumberValidationParameters)parameters).MaxValue = (Double)tb.GetValue(MinMaxValidator.MaximumProperty);

            return parameters;
        }
    }


    public class NumberValidationParameters : BoardValidationParameters
    {

        /// <summary>
        /// Lists the numeric CLR types recognized by IsNumber and GetNumberType. Validate itself
        /// does not consult this list.
        /// </summary>
        public static readonly Type[] SupportedTypes = { 
													 typeof(Int32),
													 typeof(Int64),
													 typeof(float),
													 typeof(double),
													 typeof(decimal),
													 typeof(byte),
													 typeof(Int16),
													 typeof(UInt32),
													 typeof(UInt64),
													 typeof(UInt16),
													 typeof(SByte)
												 };


        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register("MinValue", typeof(Double), typeof(NumberValidationParameters),
            new UIPropertyMetadata(Double.MinValue));

        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register("MaxValue", typeof(Double), typeof(NumberValidationParameters),
            new UIPropertyMetadata(Double.MaxValue));

        public Double MinValue
        {
            get
            {
                return (Double)GetValue(MinValueProperty);
            }
            set
            {
                SetValue(MinValueProperty, value);
            }
        }

        public Double MaxValue
        {
            get
            {
                return (Double)GetValue(MaxValueProperty);
            }
            set
            {
                SetValue(MaxValueProperty, value);
            }
        }

        /// <summary>
        /// Uses exact type comparison, so nullable numeric types and unlisted types such as char
        /// return false.
        /// </summary>
        public static bool IsNumber(Type type)
        {
            foreach (Type t in SupportedTypes)
            {
                if (type == t)
                    return true;
            }

            return false;
        }

        // Returns the Type object, where numeric type is a type from SupportedTypes, which
        // coincides with input type
        private static Type GetNumberType(Type type)
        {
            foreach (Type t in SupportedTypes)
            {
                if (type == t)
                    return t;
            }

            return null;
        }

        public override ValidationResult Validate(Object value, System.Globalization.CultureInfo cultureInfo)
        {
            Double val;
            try
            {
                // Convert.ChangeType accepts any IConvertible, including strings, which it parses
                // with the current thread culture because no format provider is passed. Null or
                // non-numeric text throws and lands in the catch.
                val = (Double)Convert.ChangeType(value, typeof(Double));
                // Both bounds are exclusive. With MinValue 0 and MaxValue 10, the input "10" fails
                // with the lower-than message, "0" fails with the greater-than message, and "5"
                // passes.
                if (val >= MaxValue)
                {
                    return new ValidationResult(false, String.Format(Localize.Me("The number must be lower than {0}"), MaxValue));
                }
                if (val <= MinValue)
                {
                    return new ValidationResult(false, String.Format(Localize.Me("The number must be greater than {0}"), MinValue));
                }
            }
            catch
            {
                // Any exception from conversion or comparison maps to this single not-a-number
                // message.
                return new ValidationResult(false, Localize.Me("Value is not a number"));
            }
            return new ValidationResult(true, null);
        }
    }
}
