/*
 * Immutable screen event arguments holding a screen Guid, a Guid named DoNotInvalidateThisID and a
 * database name, all fixed once the constructor runs.
 */
using System;

namespace BoardSharedStructures
{
    /// <summary>
	/// Argument class for screen events.
	/// </summary>
    public sealed class ScreenEventArgs : EventArgs
    {
        private readonly Guid m_screenGuid;
        private readonly Guid m_DoNotInvalidateThisID;
        private readonly string m_DbName;
        public string DbName
        {
            get { return m_DbName; }
        }

        public Guid DoNotInvalidateThisID
        {
            get { return m_DoNotInvalidateThisID; }
        }

        public Guid ScreenGuid
        {
            get { return m_screenGuid; }
        }

        public ScreenEventArgs(Guid screenGuid, Guid doNotInvalidateThisID, string dbName)
        {
            m_DoNotInvalidateThisID = doNotInvalidateThisID;
            m_screenGuid = screenGuid;
            m_DbName = dbName;
        }

        /// <summary>
        /// Sets DoNotInvalidateThisID to Guid.Empty and DbName to null, so handlers of this form
        /// must accept a null DbName.
        /// </summary>
        public ScreenEventArgs(Guid screenGuid)
            : this(screenGuid, Guid.Empty, null)
        {
        }
    }
}
