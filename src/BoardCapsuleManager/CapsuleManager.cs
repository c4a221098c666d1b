/*
 * Lists four lock kinds, each tagged with a Description attribute giving a short readable label.
 */
using System;
using System.ComponentModel;


namespace BoardCapsuleManager {
    [Serializable]
    public enum DbManagerLockType {
        [Description("database")]
        DBManager,
        [Description("rules")]
        Rules,
        [Description("data reader")]
        DataReader,
        [Description("BEAM")]
        BEAM
    }
}
