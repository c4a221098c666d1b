/*
 * Lets a TextBox take a caller-supplied validation delegate through an attached property. Setting
 * CustomDelegate fires OnAttachedPropertyChanged, which hands the TextBox to a shared controller.
 * The controller waits until the TextBox has initialized, then makes sure its Text binding carries
 * an ExceptionValidationRule and a BoardValidationRule. It then loads that rule with a fresh
 * parameters object built by the subclass hook GetValidationParameters. Controller subclasses
 * differ only in which parameters object they build from the TextBox's attached values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace BoardUtilities
{
    public static class CustomValidator
    {
        /// <summary>
        /// Custom valid should be used to designate words that cannot be chosen and or will be handled 
        /// differently by the client so that post-processing can be comepletely removed. Post-processing
        /// has no business being in the code.
        /// </summary>
        public static readonly DependencyProperty CustomDelegateProperty = DependencyProperty.RegisterAttached("CustomDelegate",
            typeof(CustomDelegate),
            typeof(CustomValidator),
            new UIPropertyMetadata(null, OnAttachedPropertyChanged));


        public static CustomDelegate GetCustomDelegate(DependencyObject obj)
        {
            return (CustomDelegate)obj.GetValue(CustomDelegateProperty);
        }

        public static void SetCustomDelegate(DependencyObject obj, CustomDelegate value)
        {
            obj.SetValue(CustomDelegateProperty, value);
        }

        /// <summary>
        /// One controller instance serves every TextBox that sets CustomDelegate. The controller
        /// class has no fields, so nothing per TextBox is kept between calls.
        /// </summary>
        private static BoardAttachedValidatorController validator = new CustomValidatorController();

        public static void OnAttachedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            validator.OnAttachedPropertyChanged(obj, e);
        }
    }

    public abstract class BoardAttachedValidatorController
    {
        /// <summary>
        /// Subclass hook that reads the attached values off the TextBox and wraps them in a new
        /// parameters object. It runs on every property change, so each change produces a new
        /// object.
        /// </summary>
        protected abstract BoardValidationParameters GetValidationParameters(TextBox tb);

        public void OnAttachedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TextBox tb = obj as TextBox;
            if (tb != null)
            {
                // Objects other than TextBox are ignored. An uninitialized TextBox gets a one-shot
                // Initialized handler, so rule setup waits until markup has finished applying. An
                // initialized TextBox is set up at once.
                if (!tb.IsInitialized)
                {
                    // The handler is declared as null first so the lambda can refer to itself and
                    // unsubscribe, which makes it run once.
                    EventHandler callback = null;
                    callback = (param0, param1) =>
                    {
                        tb.Initialized -= callback;
                        Validate(tb);
                    };

                    tb.Initialized += callback;
                }
                else
                {
                    Validate(tb);
                }
            }
        }

        /// <summary>
        /// Returns the first rule in the Text binding's rule list whose runtime type equals
        /// validationType exactly, so subclasses do not match. Returns null when there is no
        /// binding or no match.
        /// </summary>
        private ValidationRule GetValidatioRule(TextBox tb, Type validationType)
        {
            BindingExpression binding = tb.GetBindingExpression(TextBox.TextProperty);

            if (binding != null && binding.ParentBinding != null)
            {
                foreach (ValidationRule vr in binding.ParentBinding.ValidationRules)
                {
                    if (vr != null)
                    {
                        if (vr.GetType() == validationType)
                            return vr;
                    }
                }
            }

            return null;
        }

        private void Validate(TextBox tb)
        {
            var binding = tb.GetBindingExpression(TextBox.TextProperty);
            // Without a Binding on Text there is no rule list to attach to, so the call does
            // nothing.
            if (binding != null && binding.ParentBinding != null)
            {


                ValidationRule exceptionValidationRule = GetValidatioRule(tb, typeof(ExceptionValidationRule));

                // This is to provide a standard mechanism just in case additinal 
                // code should missing and there is no check being performed. This ensures
                // that you at least get an exception inside the Binding Writer.
                if (exceptionValidationRule == null)
                {
                    exceptionValidationRule = new ExceptionValidationRule();
                    binding.ParentBinding.ValidationRules.Add(exceptionValidationRule);
                }


                // attach our validation rule, if not
                // exist
                ValidationRule boardValidationRule = GetValidatioRule(tb, typeof(BoardValidationRule));
                BoardValidationParameters parameters = GetValidationParameters(tb);
                // A new BoardValidationRule is added when none exists, or when the existing one
                // holds parameters of another type, e.g. CustomValidatorParameters meeting
                // NumberValidationParameters. With the same type, the existing rule is reused and
                // only its parameters are replaced.
                if ((boardValidationRule == null) || ((BoardValidationRule)boardValidationRule).BoardValidationParameters.GetType() != parameters.GetType())
                {
                    boardValidationRule = new BoardValidationRule();
                    binding.ParentBinding.ValidationRules.Add(boardValidationRule);
                }

                // update parameters
                ((BoardValidationRule)boardValidationRule).BoardValidationParameters = parameters;
            }
        }
    }

    public class CustomValidatorController : BoardAttachedValidatorController
    {
        protected override BoardValidationParameters GetValidationParameters(TextBox tb)
        {
            // Copies the TextBox's current CustomDelegate into a new parameters object. A null
            // delegate makes the resulting rule accept every value.
            BoardValidationParameters parameters = new CustomValidatorParameters();

            ((CustomValidatorParameters)parameters).CustomDelegate = (CustomDelegate)tb.GetValue(CustomValidator.CustomDelegateProperty);

            return parameters;
        }
    }
}
