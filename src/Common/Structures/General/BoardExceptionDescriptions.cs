/*
 * Defines the application's exception family and a lookup from error codes to description text.
 * BoardExceptionDescription reads an embedded XML resource once, under a lock, into a dictionary
 * keyed by BoardErrorCodes. BoardException.GetExtendedDescription checks the numeric ErrorCode
 * against that enum, fetches the text and passes it through a localizer. BoardException carries an
 * error code, an ExceptionType, the entry assembly version and an extra detail string, and
 * round-trips them through binary serialization; subclasses add their own fields under their own
 * keys. The client and server subclasses differ mainly in the ExceptionType their constructors
 * assign.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.ServiceModel;
using System.Xml;
using System.Reflection;
using System.Runtime.Serialization;
using BoardSharedStructures.BoardBaseClasses;
using BoardSharedStructures;
using BoardUtilities.Globalization;
using System.ComponentModel;
namespace BoardSharedStructures
{
    #region safe encapsulation of error description reading
    [Serializable]
    [System.Xml.Serialization.XmlRoot(Namespace = @"http://vendor.example/Schemas/")]
    [System.Runtime.Serialization.DataContractAttribute(Namespace = @"http://vendor.example/Schemas/")]
    public static class BoardExceptionDescription
    {
        /// <summary>
        /// Stays null until the first GetErrorDescription call. Once created it is never replaced,
        /// even if reading the XML failed partway.
        /// </summary>
        static private SortedDictionary<BoardErrorCodes, string> m_descriptions = null;

        /// <summary>
        /// Guards the one-time load so that concurrent first calls do not both fill the dictionary.
        /// </summary>
        static readonly object MyLock = new Object();

        /// <summary>
        /// Returns the trimmed text stored for errorCode, or an empty string when the resource has
        /// no entry for it or could not be read.
        /// </summary>
        static public string GetErrorDescription(BoardErrorCodes errorCode)
        {
            lock (MyLock)
            {
                if (m_descriptions == null)
                {
                    // The dictionary is assigned before loading starts. A failed load therefore
                    // leaves it non-null, and later calls return whatever entries were read
                    // instead of retrying.
                    m_descriptions = new SortedDictionary<BoardErrorCodes, string>();
                    XmlTextReader reader = null;

                    try
                    {
                        // Get the current assembly.
                        Assembly assem = Assembly.GetExecutingAssembly();
                        // Get the Assembly name.
                        string resourceName = @"BoardSharedStructures.data.ErrorCodes.xml";

                        // Locate the embedded resource in the executing
                        // assembly and open it for reading.
                        Stream strm =
                            assem.GetManifestResourceStream(
                                resourceName);

                        // Determine whether the resource has been embedded.
                        if (strm == null)
                        {
                            // Thrown inside the try, so it only ends the load; callers then get
                            // empty strings.
                            throw new Exception(String.Format(Localize.Me("Embedded resource '{0}' not found."), resourceName));
                        }

                        // Open the XML schema stream for reading.
                        reader = new XmlTextReader(strm);
                        // With no resolver, the reader does not fetch external DTDs or entities
                        // that the resource refers to.
                        reader.XmlResolver = null;

                        // -1 means no usable ErrorDescription element is open, so text found
                        // outside one is ignored.
                        int currentErrorCode = -1;

                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:
                                    // Takes the first attribute, whatever its name. A value that
                                    // does not parse as an int sets the code back to -1.
                                    if (reader.Name == "ErrorDescription" && reader.MoveToFirstAttribute())
                                    {
                                        if (!int.TryParse(reader.Value, out currentErrorCode))
                                        {
                                            currentErrorCode = -1;
                                        }
                                    }
                                    break;

                                case XmlNodeType.Text:
                                    {
                                        // Stores text only for codes defined in BoardErrorCodes.
                                        // If the first attribute is "12" and the text is "  Disk
                                        // full  ", key 12 gets "Disk full", provided 12 is a
                                        // member. A code that appears twice makes Add throw; the
                                        // empty catch absorbs this, and loading stops with the
                                        // entries read so far.
                                        if (currentErrorCode != -1 && Enum.IsDefined(typeof(BoardErrorCodes), currentErrorCode))
                                        {
                                            m_descriptions.Add((BoardErrorCodes)currentErrorCode, reader.Value.Trim());
                                        }
                                    }
                                    break;

                                case XmlNodeType.EndElement:
                                    // Any closing tag ends the current description, so text that
                                    // follows a nested child's end tag is not attached to the
                                    // code.
                                    currentErrorCode = -1;
                                    break;
                            }
                        }
                    } catch (Exception) { }
                }
            }

            // Runs outside the lock. After the first call this class only reads the dictionary.
            return m_descriptions.ContainsKey(errorCode) ? m_descriptions[errorCode] : string.Empty;
        }
    }
    #endregion

    #region exceptions

    /// <summary>
    /// Base of every exception here. Every public constructor except the parameterless one records
    /// the entry assembly's version when one exists; otherwise AssemblyVersion stays null.
    /// </summary>
    [Serializable]
    public abstract class BoardException : ApplicationException
    {
        /// <summary>
        /// Kept as int so that codes outside BoardErrorCodes can be carried; GetExtendedDescription
        /// checks membership before using the value.
        /// </summary>
        private int _errorCode;
        /// <summary>
        /// ExceptionManagement.ManageError reads this to decide whether the application keeps
        /// running. Constructors that take an inner exception but no type set Unrecoverable; the
        /// others without a type leave the enum's default value.
        /// </summary>
        private ExceptionTypeEnum m_ExceptionType;

        public ExceptionTypeEnum ExceptionType
        {
            get { return m_ExceptionType; }
            set { m_ExceptionType = value; }
        }

        private string m_AssemblyVersion = null;

        public string AssemblyVersion
        {
            get { return m_AssemblyVersion; }
            set { m_AssemblyVersion = value; }
        }

        public int ErrorCode
        {
            get { return _errorCode; }
            set { _errorCode = value; }
        }

        /// <summary>
        /// PackServerException substitutes this for "{0}" in the looked-up description.
        /// </summary>
        private string m_ExtraDetail;

        public string ExtraDetail
        {
            get { return m_ExtraDetail; }
            set { m_ExtraDetail = value; }
        }

        public BoardException()
            : base()
        {
        }

        public BoardException(string Message)
            : base(Message)
        {
            // GetEntryAssembly returns null when there is no managed entry point, and the version
            // then stays null; the same check repeats in each constructor below.
            if (Assembly.GetEntryAssembly() == null)
            {
                // we are being called by a web service
            }
            else
            {
                AssemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }

        public BoardException(string Message, BoardErrorCodes errorCode)
            : base(Message)
        {
            if (Assembly.GetEntryAssembly() == null)
            {
                // we are being called by a web service
            }
            else
            {
                AssemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            }

            ErrorCode = (int)errorCode;
        }

        public BoardException(string Message, int errorCode)
            : base(Message)
        {
            if (Assembly.GetEntryAssembly() == null)
            {
                // we are being called by a web service
            }
            else
            {
                AssemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            }

            ErrorCode = errorCode;
        }

        /// <summary>
        /// Wrapping an inner exception without naming a type marks the exception Unrecoverable.
        /// </summary>
        public BoardException(string Message, Exception innerException)
            : base(Message, innerException)
        {
            ExceptionType = ExceptionTypeEnum.Unrecoverable;
            if (Assembly.GetEntryAssembly() == null)
            {
                // we are being called by a web service
            }
            else
            {
                AssemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// innerException must not be null, because its Message is read to become this exception's
        /// message.
        /// </summary>
        public BoardException(Exception innerException)
            : base(innerException.Message, innerException)
        {
            ExceptionType = ExceptionTypeEnum.Unrecoverable;
            if (Assembly.GetEntryAssembly() == null)
            {
                // we are being called by a web service
            }
            else
            {
                AssemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }

        public BoardException(Exception innerException, ExceptionTypeEnum exceptionType)
            : base(innerException.Message, innerException)
        {
            ExceptionType = exceptionType;
            if (Assembly.GetEntryAssembly() == null)
            {
                // we are being called by a web service
            }
            else
            {
                AssemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }

        public BoardException(string Message, Exception innerException, ExceptionTypeEnum exceptionType)
            : base(Message, innerException)
        {
            ExceptionType = exceptionType;
            if (Assembly.GetEntryAssembly() == null)
            {
                // we are being called by a web service
            }
            else
            {
                AssemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }

        public BoardException(string Message, ExceptionTypeEnum exceptionType)
            : base(Message)
        {
            ExceptionType = exceptionType;
            if (Assembly.GetEntryAssembly() == null)
            {
                // we are being called by a web service
            }
            else
            {
                AssemblyVersion = Assembly.GetEntryAssembly().GetName().Version.ToString();
            }
        }



        /// <summary>
        /// Restores the four fields written by GetObjectData. The key strings in both methods must
        /// stay identical, or deserialization throws.
        /// </summary>
        protected BoardException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _errorCode = info.GetInt32("BoardException_ErrorCode");
            m_ExceptionType = (ExceptionTypeEnum)info.GetValue("BoardException_ExceptionType", typeof(ExceptionTypeEnum));
            m_AssemblyVersion = info.GetString("BoardException_AssemblyVersion");
            m_ExtraDetail = info.GetString("BoardException_ExtraDetail");
        }

        /// <summary>
        /// Subclasses with extra fields override this, call the base first and use their own key
        /// prefix, as ClientNotCompatibleException and BoardSecurityException do.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("BoardException_ErrorCode", _errorCode);
            info.AddValue("BoardException_ExceptionType", m_ExceptionType, typeof(ExceptionTypeEnum));
            info.AddValue("BoardException_AssemblyVersion", m_AssemblyVersion, typeof(string));
            info.AddValue("BoardException_ExtraDetail", m_ExtraDetail, typeof(string));
        }

        public string GetExtendedDescription()
        {
            return GetExtendedDescription(Localize.Localizer);
        }

        /// <summary>
        /// An undefined code gives the localized "Description Not Available.", and any exception
        /// gives "Cannot Retrieve Description.". A defined code with no XML entry passes an empty
        /// string to the localizer.
        /// </summary>
        public string GetExtendedDescription(IBoardLocalizer localizer)
        {
            try
            {
                if (!Enum.IsDefined(typeof(BoardErrorCodes), ErrorCode))
                {
                    return localizer.BoardLocalize("Description Not Available.");
                }

                BoardErrorCodes boardErrorCode = (BoardErrorCodes)Enum.ToObject(typeof(BoardErrorCodes), ErrorCode);

                return localizer.BoardLocalize(BoardExceptionDescription.GetErrorDescription(boardErrorCode));
            }
            catch (Exception)
            {
                return localizer.BoardLocalize("Cannot Retrieve Description.");
            }
        }
    }

    /// <summary>
    /// Client exceptions have only human-readable messages. They are also used to wrap Server exceptions for the client
    /// </summary>
    [Serializable()]
    public class BoardClientException : BoardException
    {
        public BoardClientException()
            : base()
        {
        }

        /// <summary>
        /// This constructor still reaches the base constructor that sets Unrecoverable.
        /// PackServerException builds its client exceptions with CanContinue passed explicitly.
        /// </summary>
        public BoardClientException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }

        public BoardClientException(string Message, Exception innerException)
            : base(Message, innerException)
        {
        }

        public BoardClientException(string Message)
            : base(Message)
        {
        }

        /// <summary>
        /// The message is empty, so user-facing text comes from the code's description when
        /// PackServerException builds it.
        /// </summary>
        public BoardClientException(BoardErrorCodes errorCode)
            : base(string.Empty, errorCode)
        {
        }

        public BoardClientException(int errorCode)
            : base(string.Empty, errorCode)
        {
        }

        public BoardClientException(string Message, BoardErrorCodes errorCode)
            : base(Message, errorCode)
        {
        }

        public BoardClientException(Exception innerException, ExceptionTypeEnum exceptionType)
            : base(innerException.Message, innerException, exceptionType)
        {
        }

        public BoardClientException(string Message, Exception innerException, ExceptionTypeEnum exceptionType)
            : base(Message, innerException, exceptionType)
        {
        }

        public BoardClientException(string Message, ExceptionTypeEnum exceptionType)
            : base(Message, exceptionType)
        {
        }


        protected BoardClientException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Carries only a message and an ExceptionType and adds no fields of its own.
    /// </summary>
    public class DuplicateScreenException : BoardClientException
    {
        public DuplicateScreenException(string Message, ExceptionTypeEnum exceptionType) : base(Message, exceptionType)
        {
        }
    }

    /// <summary>
    /// Exceptions used to wrap client exceptions on the Server, in order to send certain error info
    /// It holds three different informations that can be extracted. 
    /// </summary>
    [Serializable()]
    public class BoardServerException : BoardException
    {
        /// <summary>
        /// Constructors without an ExceptionTypeEnum parameter set CanContinue after the base
        /// constructor has run. This overrides the Unrecoverable the base assigns when an inner
        /// exception is given. Constructors with the parameter keep the type passed in.
        /// </summary>
        public BoardServerException()
            : base()
        {
            ExceptionType = ExceptionTypeEnum.CanContinue;
        }

        public BoardServerException(Exception innerException)
            : base(innerException.Message, innerException)
        {
            ExceptionType = ExceptionTypeEnum.CanContinue;
        }

        public BoardServerException(string Message, Exception innerException)
            : base(Message, innerException)
        {
            ExceptionType = ExceptionTypeEnum.CanContinue;
        }

        public BoardServerException(string Message, BoardErrorCodes errorCode)
            : base(Message, errorCode)
        {
            ExceptionType = ExceptionTypeEnum.CanContinue;
        }

        /// <summary>
        /// ExceptionDetailComplement is stored as ExtraDetail, later used to fill the "{0}" in the
        /// code's description.
        /// </summary>
        public BoardServerException(BoardErrorCodes errorCode, string ExceptionDetailComplement)
            : base(string.Empty, errorCode)
        {
            ExceptionType = ExceptionTypeEnum.CanContinue;
            ExtraDetail = ExceptionDetailComplement;
        }

        /// <summary>
        /// The message is empty and the code is assigned after the base call, since no base
        /// constructor takes both a code and an inner exception.
        /// </summary>
        public BoardServerException(BoardErrorCodes errorCode, Exception innerException)
            : base(string.Empty, innerException)
        {
            ExceptionType = ExceptionTypeEnum.CanContinue;
            ErrorCode = (int)errorCode;
        }

        public BoardServerException(string Message, int errorCode)
            : base(Message, errorCode)
        {
            ExceptionType = ExceptionTypeEnum.CanContinue;
        }

        public BoardServerException(BoardErrorCodes errorCode)
            : base(string.Empty, errorCode)
        {
            ExceptionType = ExceptionTypeEnum.CanContinue;
        }

        public BoardServerException(int errorCode)
            : base(string.Empty, errorCode)
        {
            ExceptionType = ExceptionTypeEnum.CanContinue;
        }

        public BoardServerException(string Message)
            : base(Message)
        {
            ExceptionType = ExceptionTypeEnum.CanContinue;
        }

        public BoardServerException(Exception innerException, ExceptionTypeEnum exceptionType)
            : base(innerException.Message, innerException, exceptionType)
        {
        }

        public BoardServerException(string Message, Exception innerException, ExceptionTypeEnum exceptionType)
            : base(Message, innerException, exceptionType)
        {
        }

        public BoardServerException(string Message, ExceptionTypeEnum exceptionType)
            : base(Message, exceptionType)
        {
        }


        protected BoardServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Carries the client and server version strings alongside the message and code. Its
    /// serialization keys use the class name as prefix, so they do not collide with the base keys.
    /// </summary>
    [Serializable()]
    public class ClientNotCompatibleException : BoardServerException
    {
        private string _clientVersion;
        private string _serverVersion;

        public ClientNotCompatibleException(string message, BoardErrorCodes boardErrorCode, string clientVersion, string serverVersion)
            : base(message, boardErrorCode)
        {
            _clientVersion = clientVersion;
            _serverVersion = serverVersion;
        }

        /// <summary>
        /// Reads the two keys written by the GetObjectData override below.
        /// </summary>
        protected ClientNotCompatibleException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _clientVersion = info.GetString("ClientNotCompatibleException_ClientVersion");
            _serverVersion = info.GetString("ClientNotCompatibleException_ServerVersion");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ClientNotCompatibleException_ClientVersion", _clientVersion, typeof(string));
            info.AddValue("ClientNotCompatibleException_ServerVersion", _serverVersion, typeof(string));
        }

        public string ServerVersion
        {
            get { return _serverVersion; }
            set { _serverVersion = value; }
        }

        public string ClientVersion
        {
            get { return _clientVersion; }
            set { _clientVersion = value; }
        }
    }

    /// <summary>
    /// Adds four optional strings that stay null until set through the properties. Every
    /// constructor forwards to a BoardServerException constructor that sets CanContinue.
    /// </summary>
    [Serializable()]
    public class BoardSecurityException : BoardServerException
    {
        private string _username = null;
        private string _databaseName = null;
        private string _profile = null;
        private string _extraMessage = null;

        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }

        public string DatabaseName
        {
            get { return _databaseName; }
            set { _databaseName = value; }
        }

        public string Profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        public string ExtraMessage
        {
            get { return _extraMessage; }
            set { _extraMessage = value; }
        }

        public BoardSecurityException() : base()
        {
        }

        public BoardSecurityException(string Message, BoardErrorCodes errorCode)
            : base(Message, errorCode)
        {
        }

        public BoardSecurityException(BoardErrorCodes errorCode)
            : base(string.Empty, errorCode)
        {
        }

        public BoardSecurityException(int errorCode)
            : base(string.Empty, errorCode)
        {
        }

        public BoardSecurityException(string Message)
            : base(Message)
        {
        }


        /// <summary>
        /// Key names must match those written by GetObjectData below.
        /// </summary>
        protected BoardSecurityException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            _username = info.GetString("BoardSecurityException_Username");
            _databaseName = info.GetString("BoardSecurityException_DatabaseName");
            _profile = info.GetString("BoardSecurityException_Profile");
            _extraMessage = info.GetString("BoardSecurityException_ExtraMessage");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("BoardSecurityException_Username", _username, typeof(string));
            info.AddValue("BoardSecurityException_DatabaseName", _databaseName, typeof(string));
            info.AddValue("BoardSecurityException_Profile", _profile, typeof(string));
            info.AddValue("BoardSecurityException_ExtraMessage", _extraMessage, typeof(string));
        }
    }

    /// <summary>
    /// Forwards to BoardClientException without setting a code or a type of its own.
    /// </summary>
    [Serializable()]
    public class BoardAccessDeniedException : BoardClientException
    {
        public BoardAccessDeniedException()
            : base()
        {
        }

        public BoardAccessDeniedException(string Message)
            : base(Message)
        {
        }


        protected BoardAccessDeniedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
    #endregion
}
