namespace BoardSharedStructures
{
    /// <summary>
    /// Stabilisce come gestire le credenziale legate all'oggetto
    /// </summary>
    public interface IAuthenticable
    {
        /// <summary>
        /// Credenziali
        /// </summary>
        byte[] credentials { get; set; }

        /// <summary>
        /// Ritorna le credenziali
        /// </summary>
        /// <returns>le credenziali</returns>
        Credentials GetCredentials();

        /// <summary>
        /// IImposta le credenziali
        /// </summary>
        /// <param name="cred">Imposta le credenziali</param>
        void SetCredentials(Credentials cred);

        /// <summary>
        /// Definisce se l'autenticazione è fatta attraverso dei claim header
        /// </summary>
        bool IsClaimBased { get; }


    }
}
