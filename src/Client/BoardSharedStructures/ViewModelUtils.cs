using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// The messages a screen sends to the view models through the messenger.
    /// </summary>
    public static class ViewModelUtils
    {
        /// <summary>
        /// The number of controls of a screen with pending data entry changed.
        /// </summary>
        public class DataEntryMessage
        {
            public DataEntryMessage(Guid screen, Guid control, int pendingCount)
            {
                Screen = screen;
                Control = control;
                PendingCount = pendingCount;
            }

            public Guid Screen { get; private set; }

            public Guid Control { get; private set; }

            public int PendingCount { get; private set; }
        }

        /// <summary>
        /// A control's layout started or stopped being edited.
        /// </summary>
        public abstract class LayoutEditingMessage
        {
            protected LayoutEditingMessage(Guid screen, Guid control)
            {
                Screen = screen;
                Control = control;
            }

            public Guid Screen { get; private set; }

            public Guid Control { get; private set; }
        }

        /// <summary>
        /// A control's layout started being edited.
        /// </summary>
        public class StartLayoutEditingMessage : LayoutEditingMessage
        {
            public StartLayoutEditingMessage(Guid screen, Guid control) : base(screen, control)
            {
            }
        }

        /// <summary>
        /// A control's layout stopped being edited.
        /// </summary>
        public class EndLayoutEditingMessage : LayoutEditingMessage
        {
            public EndLayoutEditingMessage(Guid screen, Guid control) : base(screen, control)
            {
            }
        }
    }
}
