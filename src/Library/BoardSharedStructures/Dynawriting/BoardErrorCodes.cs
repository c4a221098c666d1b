using System.ComponentModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// Codes fall into ranges with explicit starts at 1001, 2001, 3001, 4001, 5001, 6001 and 9001.
    /// A member without a value takes the previous member's value plus one. Inserting or removing a
    /// member inside a range renumbers everything after it up to the next explicit value, so add
    /// new codes at the end of a range. The hex and negative values at the top are explicit and
    /// unaffected by order. NoError (-1) and Success (0) are separate values, and 0 is also the
    /// enum default. Only some members carry a Description attribute, so code that reads it must
    /// cope with its absence.
    /// </summary>
    public enum BoardErrorCodes
    {
        /// <summary>
        /// Gets the neverrun.
        /// </summary>
        /// <value>The neverrun.</value>
        [Description("Never run")]
        NeverRun = 0x00041303,

        /// <summary>
        /// Gets the currentlyrunning.
        /// </summary>
        /// <value>The currentlyrunning.</value>
        [Description("The task is currently running")]
        CurrentlyRunning = 0x00041301,

        /// <summary>
        /// Gets the refusedrequest.
        /// </summary>
        /// <value>The refusedrequest.</value>
        [Description("The operator or administrator has refused the request")]
        RefusedRequest = -2147020576,

        /// <summary>
        /// Gets the procedurelauncherpathnotfound.
        /// </summary>
        /// <value>The procedurelauncherpathnotfound.</value>
        [Description("Procedure Launcher path not found")]
        ProcedureLauncherPathNotFound = -2147024894,

        /// <summary>
        /// Gets the terminatedbyuser.
        /// </summary>
        /// <value>The terminatedbyuser.</value>
        [Description("The last run was terminated by the user")]
        TerminatedByUser = 0x00041306,

        /// <summary>
        /// Gets the extendedattributesareinconsistent.
        /// </summary>
        /// <value>The extendedattributesareinconsistent.</value>
        [Description("The extended attributes are inconsistent")]
        ExtendedAttributesAreInconsistent = 0xFF,

        /// <summary>
        /// Gets the noerror.
        /// </summary>
        /// <value>The noerror.</value>
        [Description("No error")]
        NoError = (-1),

        /// <summary>
        /// Gets the success.
        /// </summary>
        /// <value>The success.</value>
        [Description("The operation completed successfully")]
        Success = 0,

        /// <summary>
        /// Gets the invalidfuncion.
        /// </summary>
        /// <value>The invalidfuncion.</value>
        [Description("Invalid function")]
        InvalidFuncion = 1,

        /// <summary>
        /// Gets the cannotfindpath.
        /// </summary>
        /// <value>The cannotfindpath.</value>
        [Description("Cannot find the path specified")]
        CannotFindPath = 3,

        /// <summary>
        /// Gets the emptyusername.
        /// </summary>
        /// <value>The emptyusername.</value>
        [Description("Username missing")]
        EmptyUsername = 1001,

        /// <summary>
        /// Gets the unknownusername.
        /// </summary>
        /// <value>The unknownusername.</value>
        [Description("Invalid username")]
        UnknownUsername,

        /// <summary>
        /// Gets the wrongpassword.
        /// </summary>
        /// <value>The wrongpassword.</value>
        [Description("Invalid password")]
        WrongPassword,

        /// <summary>
        /// Gets the unknownwinuser.
        /// </summary>
        /// <value>The unknownwinuser.</value>
        UnknownWinUser,

        /// <summary>
        /// Gets the usersfilenotreadable.
        /// </summary>
        /// <value>The usersfilenotreadable.</value>
        UsersFileNotReadable,

        /// <summary>
        /// Gets the noprofile.
        /// </summary>
        /// <value>The noprofile.</value>
        NoProfile,

        /// <summary>
        /// Gets the unknownidentity.
        /// </summary>
        /// <value>The unknownidentity.</value>
        UnknownIdentity,

        /// <summary>
        /// Gets the userisnull.
        /// </summary>
        /// <value>The userisnull.</value>
        UserIsNull,

        /// <summary>
        /// Gets the wrongusertype.
        /// </summary>
        /// <value>The wrongusertype.</value>
        WrongUserType,

        /// <summary>
        /// Gets the blankpassword.
        /// </summary>
        /// <value>The blankpassword.</value>
        BlankPassword,

        /// <summary>
        /// Gets the groupnotfound.
        /// </summary>
        /// <value>The groupnotfound.</value>
        GroupNotFound,

        /// <summary>
        /// Gets the userlocked.
        /// </summary>
        /// <value>The userlocked.</value>
        [Description("User is locked")]
        UserLocked,

        /// <summary>
        /// Gets the cannotauthenticate.
        /// </summary>
        /// <value>The cannotauthenticate.</value>
        CannotAuthenticate,

        /// <summary>
        /// Gets the undefinederror.
        /// </summary>
        /// <value>The undefinederror.</value>
        UndefinedError,

        /// <summary>
        /// Gets the procedureownernotfound.
        /// </summary>
        /// <value>The procedureownernotfound.</value>
        ProcedureOwnerNotFound,

        /// <summary>
        /// Gets the profilesfilenotreadable.
        /// </summary>
        /// <value>The profilesfilenotreadable.</value>
        ProfilesFileNotReadable,

        /// <summary>
        /// Gets the oldpasswordincorrect.
        /// </summary>
        /// <value>The oldpasswordincorrect.</value>
        OldPasswordIncorrect,

        /// <summary>
        /// Gets the newpasswordinvalid.
        /// </summary>
        /// <value>The newpasswordinvalid.</value>
        NewPasswordInvalid,

        /// <summary>
        /// Gets the mustbeadmin.
        /// </summary>
        /// <value>The mustbeadmin.</value>
        MustBeAdmin,

        /// <summary>
        /// Gets the passwordtooshort.
        /// </summary>
        /// <value>The passwordtooshort.</value>
        PasswordTooShort,

        /// <summary>
        /// Gets the usersalreadyconfigured.
        /// </summary>
        /// <value>The usersalreadyconfigured.</value>
        UsersAlreadyConfigured,

        /// <summary>
        /// Gets the notapassworduser.
        /// </summary>
        /// <value>The notapassworduser.</value>
        NotAPasswordUser,

        /// <summary>
        /// Gets the usernotregistered.
        /// </summary>
        /// <value>The usernotregistered.</value>
        UserNotRegistered,

        /// <summary>
        /// Gets the permissiondenied.
        /// </summary>
        /// <value>The permissiondenied.</value>
        [Description("Permission denied")]
        PermissionDenied,

        /// <summary>
        /// Gets the cubechangesnotallowed.
        /// </summary>
        /// <value>The cubechangesnotallowed.</value>
        CubeChangesNotAllowed,

        /// <summary>
        /// Gets the cannotsaveusers.
        /// </summary>
        /// <value>The cannotsaveusers.</value>
        CannotSaveUsers,

        /// <summary>
        /// Gets the cannotsaveprofiles.
        /// </summary>
        /// <value>The cannotsaveprofiles.</value>
        CannotSaveProfiles,

        /// <summary>
        /// Gets the cannotwritedbprofilesbinfile.
        /// </summary>
        /// <value>The cannotwritedbprofilesbinfile.</value>
        CannotWriteDbProfilesBinFile,

        /// <summary>
        /// Gets the cannotconvertdbprofilesbintoxml.
        /// </summary>
        /// <value>The cannotconvertdbprofilesbintoxml.</value>
        CannotConvertDbProfilesBinToXml,

        /// <summary>
        /// Counting from EmptyUsername = 1001, this is 1030. ClientNotCompatible follows at 1031
        /// and AccountTemporaryDisabled at 1032, the last value before LicenseNotAvailable restarts
        /// at 2001.
        /// </summary>
        CannotReadDbProfilesBinFile,

        /// <summary>
        /// Gets the clientnotcompatible.
        /// </summary>
        /// <value>The clientnotcompatible.</value>
        ClientNotCompatible,

        /// <summary>
        /// Gets the AccountTemporaryDisabled
        /// </summary>
        AccountTemporaryDisabled,

        /// <summary>
        /// Gets the licenseNotAvailable.
        /// </summary>
        /// <value>The licenseNotAvailable.</value>
        LicenseNotAvailable = 2001,

        /// <summary>
        /// Gets the licenseIsStandalone.
        /// </summary>
        /// <value>The licenseIsStandalone.</value>
        LicenseIsStandalone,

        /// <summary>
        /// Gets the licenseCurrentlyNotAvailable.
        /// </summary>
        /// <value>The licenseCurrentlyNotAvailable.</value>
        LicenseCurrentlyNotAvailable,

        /// <summary>
        /// Gets the licenseTypeUnknown.
        /// </summary>
        /// <value>The licenseTypeUnknown.</value>
        LicenseTypeUnknown,

        /// <summary>
        /// Gets the keyFileNotFound.
        /// </summary>
        /// <value>The keyFileNotFound.</value>
        KeyFileNotFound,

        /// <summary>
        /// Gets the userAlreadyLogged.
        /// </summary>
        /// <value>The userAlreadyLogged.</value>
        UserAlreadyLogged,

        /// <summary>
        /// Gets the officeLicenseNotFound.
        /// </summary>
        /// <value>The officeLicenseNotFound.</value>
        OfficeLicenseNotFound,

        /// <summary>
        /// Gets the licenseIsMaster.
        /// </summary>
        /// <value>The licenseIsMaster.</value>
        LicenseIsMaster,

        /// <summary>
        /// Gets the userRegisteredAsVisitor.
        /// </summary>
        /// <value>The userRegisteredAsVisitor.</value>
        UserRegisteredAsVisitor,

        /// <summary>
        /// Gets the WebServicesNotAllowed.
        /// </summary>
        /// <value>The WebServicesNotAllowed.</value>
        WebServicesNotAllowed,

        /// <summary>
        /// Gets the MobileLicenseNotFound.
        /// </summary>
        /// <value>The MobileLicenseNotFound.</value>
        MobileLicenseNotFound,

        //Constants di errore sulla tabella dati

        /// <summary>
        /// Gets the trafficlightred.
        /// </summary>
        /// <value>The trafficlightred.</value>
        TrafficLightRed = 3001,

        /// <summary>
        /// Gets the ExceedsRowsLimitation
        /// </summary>
        ExceedsRowsLimitation,

        /// <summary>
        /// Gets the SplitSplatOnZeroNotAllowed
        /// </summary>
        SplitSplatOnZeroNotAllowed,

        /// <summary>
        /// Gets the valueschangedinmeanwhile.
        /// </summary>
        /// <value>The valueschangedinmeanwhile.</value>
        ValuesChangedInMeanwhile,

        /// <summary>
        /// Gets the noentitiesbyrow.
        /// </summary>
        /// <value>The noentitiesbyrow.</value>
        NoEntitiesByRow,

        /// <summary>
        /// Gets the entitybyrowempty.
        /// </summary>
        /// <value>The entitybyrowempty.</value>
        EntityByRowEmpty,

        /// <summary>
        /// Gets the norowsorcolumns.
        /// </summary>
        /// <value>The norowsorcolumns.</value>
        NoRowsOrColumns,

        /// <summary>
        /// Gets the pivotnoentitiesbyrow.
        /// </summary>
        /// <value>The pivotnoentitiesbyrow.</value>
        PivotNoEntitiesByRow,

        /// <summary>
        /// Gets the connectionismissing.
        /// </summary>
        /// <value>The connectionismissing.</value>
        ConnectionIsMissing,

        /// <summary>
        /// Gets the morethan32dimensions.
        /// </summary>
        /// <value>The morethan32dimensions.</value>
        MoreThan32Dimensions,

        /// <summary>
        /// Gets the unabletorunanalysis.
        /// </summary>
        /// <value>The unabletorunanalysis.</value>
        UnableToRunAnalysis,

        /// <summary>
        /// Gets the CannotApplyFunctionToTarget.
        /// </summary>
        /// <value>The CannotApplyFunctionToTarget.</value>
        CannotApplyFunctionToTarget,

        //Constants di errore sul database (4001 - 5001)

        /// <summary>
        /// Gets the databaseaccessdenied.
        /// </summary>
        /// <value>The databaseaccessdenied.</value>
        [Description("Access to database denied")]
        DatabaseAccessDenied = 4001,

        /// <summary>
        /// Gets the unabletoopendatabase.
        /// </summary>
        /// <value>The unabletoopendatabase.</value>
        UnableToOpenDatabase,

        /// <summary>
        /// Gets the databasedoesnotexist.
        /// </summary>
        /// <value>The databasedoesnotexist.</value>
        [Description("Database does not exists")]
        DatabaseDoesNotExist,

        /// <summary>
        /// Gets the unabletobrowsetable.
        /// </summary>
        /// <value>The unabletobrowsetable.</value>
        UnableToBrowseTable,

        /// <summary>
        /// Gets the connectiontordbfailed.
        /// </summary>
        /// <value>The connectiontordbfailed.</value>
        ConnectionToRdbFailed,

        /// <summary>
        /// Gets the CodeAlreadyExists
        /// </summary>
        CodeAlreadyExists,

        /// <summary>
        /// Counting from DatabaseAccessDenied = 4001, this is 4007, and
        /// DatabaseCurrentlyUnderModification below is 4008.
        /// </summary>
        [Description("The database is locked")]
        DatabaseCurrentlyLocked,

        [Description("The database is currently under modification")]
        DatabaseCurrentlyUnderModification,

        /// <summary>
        /// This is 4009. It and the two following codes, 4010 and 4011, carry no Description
        /// attribute.
        /// </summary>
        DatabaseSecurityCorrupted,

        CannotUpdateRelationships,

        CannotWriteConnections,

        /// <summary>
        /// Gets the QueryDataError
        /// </summary>
        QueryDataError,

        /// <summary>
        /// Gets the QueryDataDownError
        /// </summary>
        QueryDataDownError,

        /// <summary>
        /// Gets the NoMoreQueriesAllowed
        /// </summary>
        NoMoreQueriesAllowed,

        //Constants di errore sugli oggetti (5001 - 9001)

        /// <summary>
        /// Gets the profileisnull.
        /// </summary>
        /// <value>The profileisnull.</value>
        ProfileIsNull = 5001,

        /// <summary>
        /// Gets the cannotaccessmainfolder.
        /// </summary>
        /// <value>The cannotaccessmainfolder.</value>
        CannotAccessMainFolder,

        /// <summary>
        /// Gets the cannotaccessresource.
        /// </summary>
        /// <value>The cannotaccessresource.</value>
        CannotAccessResource,

        /// <summary>
        /// Gets the procedurenotfound.
        /// </summary>
        /// <value>The procedurenotfound.</value>
        ProcedureNotFound,

        /// <summary>
        /// Gets the norightstosavesecurecritical.
        /// </summary>
        /// <value>The norightstosavesecurecritical.</value>
        NoRightsToSaveSecureCritical,
        /// <summary>
        /// Counting from ProfileIsNull = 5001, this is 5006. The run continues without gaps through
        /// InvalidCapsuleFile at 5016.
        /// </summary>
        NoValidLicense,
        PathIsNull,
        InvalidPath,
        GenericError,
        ResourceIsLocked,
        /// <summary>
        /// InvalidCapsuleExtension is 5011, CapsuleAlreadyExists 5012 and CapsuleDoesNotExist 5013.
        /// </summary>
        InvalidCapsuleExtension,
        CapsuleAlreadyExists,
        CapsuleDoesNotExist,
        DirectoryDoesNotExist,
        DirectoryAlreadyExist,
        InvalidCapsuleFile,

        /// <summary>
        /// These are 5017 and 5018; the blank lines do not interrupt the count.
        /// </summary>
        ConnectionStringIsEmpty,
        DatabaseIsReadOnly,

        /// <summary>
        /// These are 5019 and 5020. C# accepts duplicate enum values, so if this range grew past
        /// 6000 its members would silently share numbers with the 6001 range instead of failing to
        /// compile.
        /// </summary>
        UnknownProtocolType,
        UnableToReadDatareadBinFile,

        /// <summary>
        /// Explicit restart; the following members are 6002 through 6006, ending with
        /// TemporaryLicenseExpired.
        /// </summary>
        CPU64BitNotAllowed = 6001,
        InvalidOrAbsentKey,
        WrongValidationFile,
        ContractCodeExpired,
        BoardUninstalled,
        TemporaryLicenseExpired,

        //Errori atipici 9001+

        FullMethodNameIsEmpty = 9001,
        /// <summary>
        /// This is 9002, counting up from FullMethodNameIsEmpty = 9001.
        /// </summary>
        DrillThroghNotYetImplemented,

        UnableToConvertXMLToBin,

        /// <summary>
        /// This is 9004, after UnableToConvertXMLToBin at 9003.
        /// </summary>
        UnableToReadConnectionsBinFile,

        PathNotFound,
        AutomatedBypassingError,

        /// <summary>
        /// This is 9007; DbCorrupted below is 9008.
        /// </summary>
        OutOfMemory,

        DbCorrupted,
        DataReaderUndefinedError,
        CannotReadFile,
        CannotSetMainSettings,
        CannotInitDbList,
        /// <summary>
        /// CrawlerCurrentlyScanning is 9013, CrawlerScanRequired 9014, DatabaseNotSelected 9015 and
        /// CrawlerScanFailed 9016.
        /// </summary>
        CrawlerCurrentlyScanning,
        CrawlerScanRequired,
        DatabaseNotSelected,
        CrawlerScanFailed,
        /// <summary>
        /// This is 9017. The trailing comma is legal, so a new code can be appended after this one
        /// and take 9018.
        /// </summary>
        BoardException,
    }
}
