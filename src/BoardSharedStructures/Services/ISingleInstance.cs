using System.ServiceModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// Contratto del servizio IPC
    /// </summary>
    [ServiceContract]
    public interface ISingleInstance
    {
        /// <summary>
        /// Attiva l'istanza
        /// </summary>
        [OperationContract]
        void Activate(global::BoardBaseClasses.StartupParameters startparams);

        /// <summary>
        /// Effettua una ping di attesa per test su caricamento operazioni di ribbon
        /// </summary>
        [OperationContract]
        void Ping();
    }
}
