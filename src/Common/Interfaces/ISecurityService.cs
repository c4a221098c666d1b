using System.Collections.Generic;

namespace BoardSharedStructures
{
    /// <summary>
    /// Service per controllo regole su password
    /// </summary>
    public interface ISecurityService
    {
        /// <summary>
        /// Gestione password abilitata
        /// </summary>
        bool ManagePassword { get; set; }

        /// <summary>
        /// Necessità di cambio password
        /// </summary>
        bool NeedForceNewPassword { get; set; }

        /// <summary>
        /// Ultime password usate
        /// </summary>
        List<string> LastUsedPasswords { get; set; }

        /// <summary>
        /// The function that checks that a password complies with all the password restrictions,
        /// such as the minimum length, the unrepeatability and the use of non-alphanumeric characters.
        /// In the case of non-compliance, the procedure shows the error message associated with the failure.
        /// </summary>
        bool CheckPasswordComplexityAndShowErrorMessage(string password);

        /// <summary>
        /// Checks whether the password is among the given last used passwords and shows the related error message.
        /// </summary>
        bool IsPasswordInsideLastUsedAndShowErrorMessage(string password, List<string> lastUsedPasswords);

        /// <summary>
        /// Checks whether the password is among the last used passwords and shows the related error message.
        /// </summary>
        bool IsPasswordInsideLastUsedAndShowErrorMessage(string password);
    }
}
