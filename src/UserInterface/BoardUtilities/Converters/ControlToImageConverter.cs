using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Globalization;


namespace BoardUtilities
{
    /// <summary> Convert a WPF element into an Image. Can resize the control before converting a snapshot.
    /// Usage example:
    /// <Border x:Name="QuoteTemplate">
    ///   <StackPanel>
    ///     <TextBlock Text="{Binding Id, StringFormat=Quote Id {0}}"/>
    ///     <TextBlock Text="{Binding Text}"/>
    ///   </StackPanel>
    /// </Border>
    /// <Image Source="{Binding ElementName=QuoteTemplate, Converter={StaticResource ControlToImage}}"/>
    /// </summary>
    [ValueConversion(typeof(FrameworkElement), typeof(ImageSource))]
    public class ControlToImageConverter : IValueConverter
    {
        
        /// <summary> Converts a control into an Image (snapshot of the control, ignores the children visual properties)
        /// </summary>
        /// <param name="parameter">
        /// blank => resize to FULL screen (default)
        /// ACTUAL => uses the existing WIDTH and HEIGHT property of the object, bound in XAML if needed
        /// "1600, 180"  => will create an image that size
        /// </param>
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value == null) // pass nothing, get nothing back
                return null;
             
            Size size;
            if (parameter != null)
            {
                // "actual" matches in any case.
                if (parameter.ToString().ToUpper() == "ACTUAL")
                {
                    // Width and Height are NaN unless set explicitly, so RenderSize is used
                    // instead. RenderSize is zero before the element's first layout pass.
                    if (!Double.IsNaN(((FrameworkElement)value).Width) && !Double.IsNaN(((FrameworkElement)value).Height))
                    {
                        size = new Size(((FrameworkElement)value).Width, ((FrameworkElement)value).Height);
                    }
                    else
                    {
                        size = ((FrameworkElement)value).RenderSize;
                    }
                }
                else
                {
                    // Text such as "1600, 180" is parsed by SizeConverter. A string it cannot
                    // parse throws instead of falling back to the screen size.
                    Size? alternateSize = (Size)(new SizeConverter().ConvertFrom(parameter));
                    size = (Size)alternateSize;
                }
            }
            else
            {
                // uses this if you don't pass a paramter
                 size = new Size(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);               
            }

            // value must be a FrameworkElement; the casts above already rely on this.
            FrameworkElement img = (FrameworkElement)value; 
           
            #region Options
            // Width and height are truncated to whole pixels, e.g. 1600.7 becomes 1600.
            return Utils.GetBitmapImageSnapshot(img, (int)size.Width, (int)size.Height, false);
            #endregion
        }

        /// <summary>
        /// One-way only: ConvertBack always returns null.
        /// </summary>
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;  
        }

    }
}
