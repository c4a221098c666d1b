/*
 * Stores a caller's token in a serializable claim and resolves a user name from it. BoardClaim
 * holds the Token string, and its GetUserName throws NotSupportedException, so only the two
 * subclasses return a name. SAMLEncryptedUserNameClaim decodes the token through
 * SAMLUtils.DecodeToken. JWTClaim passes the token to WebTokenManager or CloudTokenManager,
 * depending on IsWeb. Each subclass caches the first non-null name, so changing Token or IsWeb
 * later does not change a name already read.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BoardSharedStructures.Jwt;
using Newtonsoft.Json;


using BoardSAMLUtils;
namespace BoardSharedStructures {

    /// <summary>
    /// The KnownType and XmlInclude attributes let a member declared as BoardClaim, such as
    /// ClientRequest.Claim, be serialized and read back as either subclass.
    /// </summary>
    [DataContractAttribute(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]
    [KnownType(typeof(JWTClaim))]
    [KnownType(typeof(SAMLEncryptedUserNameClaim))]
    [XmlInclude(typeof(SAMLEncryptedUserNameClaim))]
    [XmlInclude(typeof(JWTClaim))]
    public class BoardClaim
    {

        string m_token;
        [DataMember]
        public string Token
        {
            get { return m_token; }
            set { m_token = value; }
        }

        public virtual string GetUserName()
        {
            throw new NotSupportedException();
            
        }
    }
    
    [DataContractAttribute(Namespace = "http://schemas.example/Schemas/")]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [Serializable]

    public class SAMLEncryptedUserNameClaim : BoardClaim
    {
        string m_userName;
        public override string GetUserName()
        {
            // A null result from DecodeToken leaves the cache empty, so the next call decodes
            // again.
            if (m_userName == null)
            {
                m_userName = SAMLUtils.DecodeToken(Token);
                
            }

            return m_userName;
        }

    }

    [Serializable]
    [XmlRoot(Namespace = "http://schemas.example/Schemas/")]
    [DataContractAttribute(Namespace = "http://schemas.example/Schemas/")]
    public class JWTClaim : BoardClaim
    {
        /// <summary>
        /// Only Token and IsWeb are data members. The cached name is not, so a claim read back from
        /// a data contract resolves its name again on the first call.
        /// </summary>
        bool m_isWeb;

        [DataMember]
        public bool IsWeb
        {
            get { return m_isWeb; }
            set { m_isWeb = value; }
        }

        string m_userName;
        public override string GetUserName()
        {
            if (m_userName == null)
            {
                if (IsWeb)
                {
                    m_userName = WebTokenManager.GetUser(Token, false);
                }
                else
                {
                    m_userName = CloudTokenManager.GetUser(Token, false);
                }

            }

            return m_userName;
        }

    }
 
}
