using System;

namespace BoardSilverlightSharedStructures
{
    /// <summary>
    /// Says whether an enum value is shown to the user.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIVisibilityAttribute : Attribute
    {
        public UIVisibilityAttribute(bool visible)
        {
            Visible = visible;
        }

        public bool Visible { get; private set; }
    }
}
