// Stands in for Actipro Software's WPF Ribbon (ActiproSoftware.Windows.Controls.Ribbon), which no package registry serves:
// only the members this library calls.
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    public class FontFamilyComboBox
    {
        /// <summary>
        /// The font family of the given name (null for no name).
        /// </summary>
        public static FontFamily GetFontFamily(string familyName)
        {
            return string.IsNullOrEmpty(familyName) ? null : new FontFamily(familyName);
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon
{
    using System.Windows;
    using System.Windows.Media;
    using ActiproSoftware.Windows.Controls.Ribbon.Themes;

    /// <summary>
    /// A window with the ribbon's chrome: here a plain Window that carries the ribbon's resources.
    /// </summary>
    public class RibbonWindow : Window
    {
        public RibbonWindow()
        {
            Resources[RibbonCommonDictionary.ScreenTipBackgroundBrushKey] = SystemColors.InfoBrush;
        }

        public bool IsGlassEnabled { get; set; }

        public string ApplicationName { get; set; }

        public string DocumentName { get; set; }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.Themes
{
    using System.Windows;

    public static class RibbonCommonDictionary
    {
        public static readonly ResourceKey ScreenTipBackgroundBrushKey = new ComponentResourceKey(typeof(RibbonCommonDictionary), "ScreenTipBackgroundBrush");
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    using System.Collections.ObjectModel;
    using System.Windows.Controls;

    public enum VariantSize
    {
        Collapsed,
        Small,
        Medium,
        Large
    }

    /// <summary>
    /// The size a ribbon group takes at a given priority.
    /// </summary>
    public class GroupVariant
    {
        public GroupVariant(int priority, VariantSize size)
        {
            Priority = priority;
            Size = size;
        }

        public int Priority { get; private set; }

        public VariantSize Size { get; private set; }
    }

    /// <summary>
    /// A ribbon group: a header and its items, with the sizes it may take.
    /// </summary>
    public class Group : HeaderedItemsControl
    {
        private readonly Collection<GroupVariant> m_variants = new Collection<GroupVariant>();

        public Collection<GroupVariant> Variants
        {
            get { return m_variants; }
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.Input
{
    using System.Windows.Media;

    public enum ValueCommandParameterAction
    {
        Set,
        Preview,
        CancelPreview
    }

    /// <summary>
    /// The parameter a ribbon control passes with its command: the value it sets, or asks to be updated with.
    /// </summary>
    public abstract class ValueCommandParameter<T>
    {
        public ValueCommandParameterAction Action { get; set; }

        public bool Handled { get; set; }

        public T Value { get; set; }

        public T UpdatedValue { get; set; }
    }

    public class StringValueCommandParameter : ValueCommandParameter<string>
    {
    }

    public class ObjectValueCommandParameter : ValueCommandParameter<object>
    {
    }

    public class BrushValueCommandParameter : ValueCommandParameter<Brush>
    {
    }

    public class CheckableCommandParameter
    {
        public bool Handled { get; set; }

        public bool? IsChecked { get; set; }
    }
}
