/*
 * Builds and carries the envelope a client sends with a data call: task identity, database name
 * and cache version, machine and instance identifiers, screen details, encoded credentials and an
 * optional claim. The parameterless constructor fills in the version, design mode, claim and host
 * name from BoardContext.Current. The static CreateRequest overloads all end in one four-argument
 * overload, which adds a new TaskID plus the context's machine cookie and instance ID.
 * ClientRequestWithFilters first builds a base request that way, then passes it to its copy
 * constructor and attaches the ClientFilters. So every construction reads BoardContext.Current.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using BoardUtilities;
using System.Xml.Serialization;
using BoardSharedStructures.Jwt;
using Newtonsoft.Json;
using System.Text;
using System.Security.Cryptography;
using System.Net;
using System.Net.Sockets;




namespace BoardSharedStructures {
    /// <summary>
    /// XmlInclude and KnownType let a member declared as ClientRequest carry a
    /// ClientRequestWithFilters through both XML and data-contract serialization.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    [XmlInclude(typeof(ClientRequestWithFilters))]
    [KnownType(typeof(ClientRequestWithFilters))]
    public class ClientRequest {

        bool m_watchProgress ;
        string m_cacheVersion;
        string m_dbName;
        Guid m_taskID;
        string m_taskDescription;
        string m_fullMethodName;
        string m_MachineID;
        string m_MachineCookie;
        string m_InstanceUniqueID;
        string m_screenID;
        string m_screenTitle;
        string m_capsulePath;
        string m_clientVersion;
        string m_machineName;
        /// <summary>
        /// Backs both InternalUsername and Username, and always holds the encoded bytes, never the
        /// plain name.
        /// </summary>
        byte[] m_username;

        /// <summary>
        /// Each read builds a new request instead of sharing one. The database name is empty, so
        /// the cache version is string.Empty, BoardContext.GetCacheVersion is not called, and
        /// WatchProgress is false.
        /// </summary>
        public static ClientRequest EmptyRequest
        {
            get
            {
                return CreateRequest(string.Empty, false);

            }
        }

        

        /// <summary>
        /// XmlIgnore keeps the host name out of XML, so it travels only through data-contract
        /// serialization.
        /// </summary>
        [DataMemberAttribute]
        [XmlIgnore]
        public string MachineName
        {
            get { return m_machineName; }
            set { m_machineName = value; }
        }

        [DataMemberAttribute]
        [XmlAttribute]

        public string MachineCookie
        {
            get
            {
                // The getter replaces null with string.Empty and stores it, so it never returns
                // null. InstanceUniqueID, MachineID and TaskDescription use the same pattern.
                if (m_MachineCookie == null) m_MachineCookie = string.Empty;   
                return m_MachineCookie;
            }
            set { m_MachineCookie = value; }

        }
      

        [DataMemberAttribute]
        [XmlAttribute]
        public string InstanceUniqueID
        {
            get
            {
                if (m_InstanceUniqueID == null) m_InstanceUniqueID = string.Empty;
                return m_InstanceUniqueID;
            }

            set { m_InstanceUniqueID = value; }
        }

        [DataMemberAttribute]
        [XmlAttribute]
        public string ScreenID
        {
            get { return m_screenID; }
            set { m_screenID = value; }
        }

        [DataMemberAttribute]
        [XmlAttribute]
        public string ServerCacheID
        {
            // Concatenates ScreenID and InstanceUniqueID, so "A1" and "x9" give "A1x9". A null
            // ScreenID adds nothing, and the InstanceUniqueID getter supplies string.Empty instead
            // of null.
            get { return this.ScreenID + this.InstanceUniqueID; }
            // The empty setter lets serializers assign the attribute, but the value read back is
            // always recomputed from the two source properties.
            set { }
        }

        [DataMemberAttribute]
        [XmlAttribute]
        public string MachineID
        {
            get
            {
                if (m_MachineID == null) m_MachineID = string.Empty;
                return m_MachineID;
            }
            set { m_MachineID = value; }
        }

        /// <summary>
        /// Because of DefaultValue(false), XmlSerializer omits the attribute when WatchProgress is
        /// false.
        /// </summary>
        [DataMemberAttribute]
        [DefaultValue(false)]
        [XmlAttribute]
        public bool WatchProgress
        {
           get { return m_watchProgress; }
           set { m_watchProgress = value; }
        }


        [DataMemberAttribute]
        [XmlAttribute]
        public string CacheVersion
        {
            get { return m_cacheVersion; }
            set { m_cacheVersion = value; }
        }

        [DataMemberAttribute]
        [XmlAttribute]
        public string DbName
        {
            get { return m_dbName; }
            set { m_dbName = value; }
        }

        [DataMemberAttribute]
        [XmlAttribute]
        public Guid TaskID
        {
            get { return m_taskID; }
            set { m_taskID = value; }
        }

        [DataMemberAttribute]
        [XmlAttribute]
        public string TaskDescription
        {
            get
            {
                if (m_taskDescription == null) m_taskDescription = string.Empty;
                return m_taskDescription;
            }
            set { m_taskDescription = value; }
        }

        [DataMemberAttribute]
        [XmlAttribute]
        public string FullMethodName
        {
            get { return m_fullMethodName; }
            set { m_fullMethodName = value; }
        }

        [DataMemberAttribute]
        [XmlAttribute]
        public string ScreenTitle
        {
            get { return m_screenTitle; }
            set { m_screenTitle = value; }
        }

        [DataMemberAttribute]
        [XmlAttribute]
        public string CapsulePath
        {
            get { return m_capsulePath; }
            set { m_capsulePath = value; }
        }

        [DataMemberAttribute]
        [XmlAttribute]
        public string ClientVersion
        {
            get { return m_clientVersion; }
            set { m_clientVersion = value; }
        }

        /// <summary>
        /// This is the serialized form of Username: the UTF-16 bytes of the Base64 text of the
        /// UTF-16 bytes of the name. Use Username and Password to get plain text.
        /// </summary>
        [DataMemberAttribute]
        public byte[] InternalUsername
        {
            get { return m_username; }
            set { m_username = value; }
        }

        [DataMemberAttribute]
        public byte[] InternalPassword
        {
            get;
            set;
        }

        /// <summary>
        /// Not serialized itself; the name travels through InternalUsername. A null name maps to a
        /// null byte array in both directions.
        /// </summary>
        [XmlIgnore]
        public string Username
        {
            get
            {
                if (m_username == null)
                {
                    return null;
                }

                // Reverses the setter in three steps: UTF-16 bytes to Base64 text, Base64 text to
                // bytes, bytes to the UTF-16 name. Bytes that the setter did not produce can make
                // Convert.FromBase64String throw FormatException.
                return Encoding.Unicode.GetString(Convert.FromBase64String(Encoding.Unicode.GetString(InternalUsername)));

            }

            set
            {
                if (value == null)
                {
                    InternalUsername = null;
                }
                else
                {
                    // Worked example: "ab" becomes the UTF-16 bytes 61 00 62 00, then the Base64
                    // text "YQBiAA==", and finally the 16 UTF-16 bytes of that text.
                    InternalUsername = Encoding.Unicode.GetBytes(Convert.ToBase64String(Encoding.Unicode.GetBytes(value)));
                }
            }
        }

        [XmlIgnore]
        public string Password
        {
            get
            {
                if (InternalPassword == null)
                {
                    return null;
                }

                return Encoding.Unicode.GetString(Convert.FromBase64String(Encoding.Unicode.GetString(InternalPassword)));
                
            }

            set
            {
                // Uses the same encoding as Username and stores the result in InternalPassword;
                // null stays null.
                InternalPassword = value == null ? null : Encoding.Unicode.GetBytes(Convert.ToBase64String(Encoding.Unicode.GetBytes(value)));
            }
        }

        [DataMemberAttribute]
        [XmlAttribute]
        public KeyFileController.LicenseEnum ClientLicense
        {
            get;
            set;
        }

        [DataMemberAttribute]
        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsNexelDesigner
        {
            get;
            set;
        }

        [DataMemberAttribute]
        [XmlAttribute]
        [DefaultValue(false)]
        public bool IsDesignMode
        {
            get;
            set;
        }

        /// <summary>
        /// XmlIgnore keeps the claim out of XML. It is sent only as a data member, where
        /// BoardClaim's KnownType list allows the JWT and SAML subclasses.
        /// </summary>
        [DataMemberAttribute]
        [XmlIgnore]
        [DefaultValue(null)]
        public BoardClaim Claim
        {
            get;
            set;
        }

        /// <summary>
        /// These overloads default the task description to "Client task" and WatchProgress to true.
        /// The only exception is the overload that takes the bool explicitly.
        /// </summary>
        public static ClientRequest CreateRequest(string databaseName)
        {
            return CreateRequest(databaseName, "Client task");
        }

        /// <summary>
        /// Sets ScreenID from screenid even when it is Guid.Empty, unlike the
        /// ClientRequestWithFilters overloads, which map an empty Guid to null outside a proxy
        /// service.
        /// </summary>
        public static ClientRequest CreateRequest(string databaseName, Guid screenid)
        {
            ClientRequest rq = CreateRequest(databaseName, "Client task");
            rq.ScreenID = screenid.ToString();
            return rq;
        }

        public static ClientRequest CreateRequest(string databaseName, bool watchProgress)
        {
            return CreateRequest(databaseName, "Client task", watchProgress);
        }

        public static ClientRequest CreateRequest(string databaseName, string taskDescription)
        {
            return CreateRequest(databaseName, taskDescription, true);
        }

        public static ClientRequest CreateRequest(string databaseName, string taskDescription, bool watchProgress)
        {
            // Asks BoardContext for the cache version only when the database name is neither null
            // nor empty; otherwise it uses string.Empty.
            return CreateRequest(databaseName,taskDescription,watchProgress,
            !string.IsNullOrEmpty(databaseName) 
                  ? global::BoardBaseClasses.BoardContext.Current.GetCacheVersion(databaseName)
                  : string.Empty);
        }

        /// <summary>
        /// Every request built by the factory gets a new TaskID. It also takes MachineCookie and
        /// InstanceUniqueID from BoardContext.Current at the moment of the call.
        /// </summary>
        public static ClientRequest CreateRequest(string databaseName, string taskDescription, bool watchProgress, string cacheVersion)
        {
            ClientRequest request = new ClientRequest()
            {
                WatchProgress = watchProgress, 
                TaskID = Guid.NewGuid(),
                DbName = databaseName, 
                TaskDescription = taskDescription,
                CacheVersion = cacheVersion,
                MachineCookie = global::BoardBaseClasses.BoardContext.Current.MachineCookie,
                InstanceUniqueID = global::BoardBaseClasses.BoardContext.Current.InstanceUniqueID
            };

            return request;
        }
      
        /// <summary>
        /// Runs for every new instance, including those XmlSerializer creates and every
        /// ClientRequestWithFilters. Each one picks up ClientVersion, IsDesignMode, Claim and the
        /// local host name.
        /// </summary>
        public ClientRequest()
        {
            ClientVersion = Utils.GetSystemVersionString();
            IsDesignMode = global::BoardBaseClasses.BoardContext.Current.IsDesignMode;
            Claim = global::BoardBaseClasses.BoardContext.Current.Claim;
            if (Claim == null)
            {
               //if we still dont have claim at this stage, we are using SAML
               Username = "SAML User";
               // The fixed values go through the encoding setters, so InternalUsername and
               // InternalPassword are filled. When a claim exists, both stay null.
               Password = "SaMl UsEr PaSsWoRd";
            }

             // Dns.GetHostName returns the local host name, so a request sent to another machine
             // keeps the sender's name.
             m_machineName = System.Net.Dns.GetHostName();
        }
    }

    /// <summary>
    /// Adds ClientFilters to a request. Its factories build an ordinary ClientRequest first and
    /// pass it to the copy constructor, so the TaskID, cache version and context values come from
    /// the base factory.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    public class ClientRequestWithFilters : ClientRequest
    {
        ClientFilters m_ClientFilters;
        [DataMemberAttribute]
        public ClientFilters ClientFilters
        {
            get { return m_ClientFilters; }
            set { m_ClientFilters = value; }
        }

        public static ClientRequestWithFilters CreateRequest(string databaseName, ClientFilters filters, string screenName, string capsulePath)
        {
            return CreateRequest(databaseName, "Client task", true, filters, screenName, capsulePath);
        }

        /// <summary>
        /// In a proxy service, the Guid is always written as its string form, Guid.Empty included.
        /// Elsewhere, an empty Guid sets ScreenID to null, and ServerCacheID then consists of
        /// InstanceUniqueID alone.
        /// </summary>
        public static ClientRequestWithFilters CreateRequest(string databaseName, ClientFilters filters, string screenName, string capsulePath, Guid ScreenID)
        {
            ClientRequestWithFilters req =  CreateRequest(databaseName, "Client task", true, filters, screenName, capsulePath);
            if (global::BoardBaseClasses.BoardContext.Current.IsProxyService)
            {
                req.ScreenID =  ScreenID.ToString();
            }
            else if (Guid.Empty != ScreenID)
            {
                req.ScreenID = ScreenID.ToString();
            }
            else
            {
                req.ScreenID = null;
            }     
            
            return req;
        }

        public static ClientRequestWithFilters CreateRequest(string databaseName, ClientFilters filters)
        {
            return CreateRequest(databaseName, "Client task", filters);
        }

        /// <summary>
        /// Unlike the overload above, this one never checks IsProxyService, so Guid.Empty always
        /// gives a null ScreenID.
        /// </summary>
        public static ClientRequestWithFilters CreateRequest(string databaseName, ClientFilters filters, Guid ScreenID)
        {
            ClientRequestWithFilters req = CreateRequest(databaseName, "Client task", filters);
            if (Guid.Empty != ScreenID)
            {
                req.ScreenID = ScreenID.ToString();
            }
            else
            {
                req.ScreenID = null;
            }
            return req;
        }

        public static ClientRequestWithFilters CreateRequest(string databaseName, bool watchProgress, ClientFilters filters)
        {
            return CreateRequest(databaseName, "Client task", watchProgress, filters, null, null);
        }

        public static ClientRequestWithFilters CreateRequest(string databaseName, string taskDescription, ClientFilters filters)
        {
            return CreateRequest(databaseName, taskDescription, true, filters, null, null);
        }

        /// <summary>
        /// Every filter overload except the cacheVersion one ends here. CapsulePath and ScreenTitle
        /// are set on the base request r before r is passed to the copy constructor.
        /// </summary>
        public static ClientRequestWithFilters CreateRequest(string databaseName, string taskDescription, bool watchProgress, ClientFilters filters, string screenName, string capsulePath)
        {
            ClientRequest r = ClientRequest.CreateRequest(databaseName, taskDescription, watchProgress);
            r.CapsulePath = capsulePath;
            r.ScreenTitle = screenName;
            ClientRequestWithFilters request = new ClientRequestWithFilters(r)
                {
                    ClientFilters = filters
                };
            return request;
        }

        /// <summary>
        /// Uses the given cache version instead of asking BoardContext, and leaves CapsulePath and
        /// ScreenTitle unset.
        /// </summary>
        public static ClientRequestWithFilters CreateRequest(string databaseName, string taskDescription, bool watchProgress, ClientFilters filters, string cacheVersion)
        {
            ClientRequest r = ClientRequest.CreateRequest(databaseName, taskDescription, watchProgress, cacheVersion);
            ClientRequestWithFilters request = new ClientRequestWithFilters(r)
            {
                ClientFilters = filters
            };
            return request;
        }

        public ClientRequestWithFilters()
        {
        }

        /// <summary>
        /// By this point the base constructor has already filled ClientVersion, IsDesignMode, Claim
        /// and the host name from the current context. Only then is ShallowCloneToAnotherObject
        /// called, with request as the source and this as the target.
        /// </summary>
        public ClientRequestWithFilters(ClientRequest request)
        {
            BoardUtilities.Utils.ShallowCloneToAnotherObject(request, this);
        }
    }
}
