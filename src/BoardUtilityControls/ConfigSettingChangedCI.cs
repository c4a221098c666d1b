using System.Collections.ObjectModel;
using BoardBaseClasses;
using BoardUtilities;

namespace BoardToolbox
{
    /// <summary>
    /// A configuration setting changed on a set of controls, as recorded in the page designer's CommandStack.
    /// </summary>
    public class ConfigSettingChangedCI
    {
        public ConfigSettingChangedCI(CommandStack stack, ReadOnlyCollection<BoardBaseControl> controls, string propertyName, object value)
        {
            Stack = stack;
            Controls = controls;
            PropertyName = propertyName;
            Value = value;
        }

        public CommandStack Stack { get; private set; }

        public ReadOnlyCollection<BoardBaseControl> Controls { get; private set; }

        public string PropertyName { get; private set; }

        public object Value { get; private set; }
    }
}
