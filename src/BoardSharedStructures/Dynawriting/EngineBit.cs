/*
 * Identifies the engine used for a computation, alongside states for unassigned, not applicable,
 * or ended by an exception.
 */
namespace BoardSharedStructures
{
    /// <summary>
    /// Engine used for a computation
    /// </summary>
    public enum EngineBit
    {
        NotAssigned = 0,
        b064 = 1,
        b128 = 2,
        Over = 3,
        FullySparse = 4,
        NotApplicable = 5,
        ThrownException = 6,
        J00 = 10,
        J01 = 11,
        J02 = 12,
        J03 = 13,
        J04 = 14,
        J0X = 80
    }
}
