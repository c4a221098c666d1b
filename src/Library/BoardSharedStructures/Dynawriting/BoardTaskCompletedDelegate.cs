using System;

namespace BoardSharedStructures
{
    /// <summary>
    /// Delegato per esecuzione attività in background
    /// </summary>
    public delegate void BoardTaskCompletedDelegate(Guid taskGuid);
}
