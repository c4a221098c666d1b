using System;
using System.ServiceModel;

using BoardSharedStructures.Security;

namespace BoardSharedStructures
{
    /// <summary>
    /// Contratto del servizio di gestione della classe SingleInstanceFactory
    /// </summary>
    [ServiceContract]
    public interface ISingleInstanceService
    {
        /// <summary>
        /// Ottiene il percorso della board
        /// </summary>
        [OperationContract]
        String GetLocation();

        /// <summary>
        /// Effettua la configurazione utenti
        /// </summary>
        /// <param name="password">La password</param>
        [OperationContract]
        void CreateFirstUser(String password, LicenseMode licenseMode);
    }
}
