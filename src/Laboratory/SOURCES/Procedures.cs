/*
 * Declares procedure window display modes, a pager trigger property, a closable running-window
 * contract and security-token actions.
 */
using System;
using System.ComponentModel;

namespace Procedures
{
    public enum ProcedureWindowEnum : byte
    {
        [Description("Show a window")]
        NormalWindow,
        [Description("Show a modal window")]
        ModalWindow,
        [Description("Show nothing")]
        NoWindow
    }

    public interface IPagerWithTrigger
    {
        PagerTriggerCoreProcedure OnSelectCoreProcedure { get; set; }
    }
}

namespace Procedures.Action
{
    public interface IProcedureRunningWindow
    {
        void Close();
    }
}

namespace System
{
    /// <summary>
    /// Placed in the System namespace, so any file importing System sees it without another using
    /// directive.
    /// </summary>
    public enum SECURITYTOKENACTION
    {
        open,
        edit
    }
}
