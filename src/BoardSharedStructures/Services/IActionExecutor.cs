namespace BoardSharedStructures
{
    /// <summary>
    /// Esegue le AbstractActions dovute
    /// </summary>
    public interface IActionExecuter
    {
        /// <summary>
        /// Esegue le AbstractActions dovute
        /// </summary>
        /// <param name="actionId">l'id dell'evento scatenato che contraddistingue anche il blocco</param>
        void Execute(string actionId);
    }
}
