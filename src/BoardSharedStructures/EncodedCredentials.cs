/*
 * Carries Credentials in a message header as binary bytes: SetCredentials serializes them in, and
 * GetCredentials rebuilds a new object on every call, as IsClaimBased does on each read.
 */
using System;
using System.ServiceModel;

namespace BoardSharedStructures
{
    /// <summary>
    /// Base of the streamed message contracts: carries the caller's credentials, serialized, in a message header.
    /// </summary>
    [MessageContract]
    public class EncodedCredentials : IAuthenticable
    {
        [MessageHeader]
        public byte[] credentials { get; set; }

        public Credentials GetCredentials()
        {
            // A null header gives null; otherwise only Credentials, BoardClaim, their subtypes and
            // plain value types may be rebuilt, and any other type throws.
            return credentials == null ? null : (Credentials)BoardUtilities.SerializationHelper.DeserializeFromBytes(credentials, true,
                new BoardUtilities.DataTypesBinder(typeof(Credentials), typeof(BoardClaim)));
        }

        public virtual void SetCredentials(Credentials cred)
        {
            credentials = cred == null ? null : BoardUtilities.SerializationHelper.SerializeToBytes(cred);
        }

        public bool IsClaimBased
        {
            get
            {
                Credentials cred = GetCredentials();
                return cred != null && cred.Claim != null;
            }
        }
    }
}
