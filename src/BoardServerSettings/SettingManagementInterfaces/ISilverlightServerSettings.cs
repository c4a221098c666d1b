using System;
using System.ComponentModel;
using BoardUtilities;

namespace BoardSharedStructures
{
    ///<summary>
    ///  Holds all settings for a silverlight discoverer
    ///</summary>
    public interface ISilverlightServerSettings
    {
        //SALVATAGGIO E CARICAMENTO

        ///<summary>
        /// Save settings to the standard path
        ///</summary>
        void Save(bool continueOnError);

        ///<summary>
        /// Save settings to a custom path
        ///</summary>
        ///<param name="customPath">the custom path</param>
        void SaveToCustomPath(string customPath, bool continueOnError);

        ///<summary>
        /// Number of workers running in backgroud
        ///</summary>
        int NumberOfWorkers { get; }

        ///<summary>
        /// executed port where the server is running on the host machine
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        int Port { set; get; }

        ///<summary>
        /// Indicates the base folder of the server
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        string LocalServerPath { get; set; }

        ///<summary>
        /// flag which determine if passwords will be stored in proxy
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool AllowPasswordSaving { get; set; }

        ///<summary>
        /// if true, generate a logging information into the silverlight server
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(false), ]
        bool LogErrors {get;set;}

        ///<summary>
        /// set the time, in minutes, after which a iisadmin scan the capsules to update its capsule list.
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(30)]
        int CapsulesRefreshTime { get; set; }

        ///<summary>
        /// if true, logs the cache operations on iisadmin. 
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(false)]
        bool LogCache { get; set; }

        ///<summary>
        /// Show the server menu
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool ShowMenu { get; set; }

        ///<summary>
        /// if set this parameter force a user to display a specific capsule
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        string PresetCapsule { get; set; }

        ///<summary>
        /// if set this parameter force a user to display a specific screen
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        string PresetScreen { get; set; }

        ///<summary>
        /// the host description
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        HostDescription Host { get; set; }

        ///<summary>
        /// the license file string serialized
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        string LicenseFileSerialize { get; set; }

        ///<summary>
        /// License file path 
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        string LicenseFile { get; set; }

        ///<summary>
        /// if true, license file is set
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IsLicenseFileSet { get; }

        ///<summary>
        /// if true, license file is set and is present
        ///</summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool IsLicenseFilePresent { get; }

        /// <summary>
        /// enable/disable SSL encryption protocol
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool EnableSSL { get; set; }

        /// <summary>
        /// Sets the certificate thumbprint
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        byte[] CertificateThumbprint { get; set; }

        /// <summary>
        /// Persisted with the other Content-visible settings. It sits beside
        /// CredentialsEncryptionPassword, which the methods at the end of the interface read, set
        /// and validate.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool IsCredentialsEncryptionPasswordRandom { get; set; }

        /// <summary>
        /// Content visibility means designer serialization writes this value out with the rest of
        /// the settings. GetCredentialsEncryptionPassword, SetCredentialsEncryptionPassword and
        /// IsCredentialsEncryptionPasswordValid are the method-level counterparts.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        string CredentialsEncryptionPassword { get; set; }

        /// <summary>
        /// Obsolete with error set to true, so any code that reads or writes this property fails to
        /// compile. Hidden keeps designer serialization from writing it. Implementers still have to
        /// declare it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [ObsoleteAttribute("", true)]
        string MobileLocalTempPath { get; set; }

        /// <summary>
        /// Same treatment as MobileLocalTempPath: a compile error on use, and hidden from designer
        /// serialization.
        /// </summary>
        [Obsolete("", true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        string MobileRemoteTempPath { get; set; }

        /// <summary>
        /// No DefaultValue is declared here or on the settings below, so the designer never treats
        /// a value as the default to omit and always writes it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        int MaxPoolSize { get; set; }

        /// <summary>
        /// Stored separately from MaxScreenExecuterWorkers below, so both values survive a save
        /// whichever one is in effect.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool MaxScreenExecuterWorkersAuto { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        int MaxScreenExecuterWorkers { get; set; }

        /// <summary>
        /// No unit is stated here, unlike CapsulesRefreshTime, whose summary gives minutes.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        int ScreenExecutionTimeout { get; set; }

        /// <summary>
        /// Serialized boolean switch with no DefaultValue, so it is always written out.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        bool SSO { get; set; }

        /// <summary>
        ///1 worker per ogni x thread
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        int KillWorkerAfterThreads { get; set; }

        /// <summary>
        ///Disabilita la cache mobile lato server
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(false)]
        bool DisableMobileCache { get; set; }

        /// <summary>
        /// Flag di configurazione per forzare la stampa in XPS
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(false)]     
        bool PreferXPS { get; set; }

        ///<summary>
        /// per ottenere il percorso di configurazione della cache mobile lato server
        ///</summary>
        string GetMobileCachePath();

        ///<summary>
        /// Ottiene la password di criptazione delle credenziali
        ///</summary>
        string GetCredentialsEncryptionPassword();

        ///<summary>
        /// Sets the password di criptazione delle credenziali
        ///</summary>
        void SetCredentialsEncryptionPassword(string pwd);

        ///<summary>
        /// convalida che possa effettuare op di cripting/decripting
        ///</summary>
        bool IsCredentialsEncryptionPasswordValid();

        ///<summary>
        /// Encrypt a string
        ///</summary>
        string Encrypt(string pwd);
    }
}
