using System;
using System.Collections.Generic;

namespace BoardUtilities
{
    /// <summary>
    /// A control that holds tuners (ATO) and a data entry session for the controls it contains.
    /// </summary>
    public interface IATOContainer
    {
        Guid ID { get; }

        bool IsActive { get; }

        IEnumerable<ITunerState> Tuners { get; }

        void SaveDataEntry(bool disableRefresh);

        void UndoDataEntry();
    }

    /// <summary>
    /// A control placed inside an ATO container.
    /// </summary>
    public interface IATOContainedElement
    {
        IATOContainer GetMyATOContainer();
    }
}
