using System.Windows.Markup;
using System.Windows.Media;
using System;


namespace BoardSharedStructures
{
    public class BrushFactory
    {
        /// <summary>
        /// Replaceable brush builder. Assigning a value replaces the default, which parses XAML.
        /// </summary>
        public static IBrushBuilder Current
        {
            get
            {
                return _current.Value;
            }
            set
            {
                // The value is captured, so every later read returns that same builder.
                _current = new Lazy<IBrushBuilder>(() => value );
            }
        }

        private static Lazy<IBrushBuilder> _current = new Lazy<IBrushBuilder>(() => new DefaultBrushBuilder());
    }
    
    public class DefaultBrushBuilder : IBrushBuilder
    {
        public Brush GetBrush(string brushString)
        {
            // The input must be XAML markup for a Brush; any other root fails the cast.
            return (Brush)XamlReader.Parse(brushString);
        }

        public void Process(Brush brush)
        {
            //No implementation needed in the Classic client, this code is relevant to the DCS client and the multitude
            //of "Who is called where" scenario to unify the 2 web services.
        }
    }
}
