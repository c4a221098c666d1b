/*
 * Builds an authenticated identity from a claim set: the first Name claim held with the Identity
 * right supplies the user name, and a BoardPrincipal built from the same claim set is attached as
 * User.
 */
using System;
using System.Collections;
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;
using System.Security.Principal;
using BoardUtilities.Globalization;
using System.Collections.Generic;

namespace BoardSharedStructures.Security
{
    public class BoardIdentity : IIdentity
    {
        private bool m_isAuthenticated = false;
        private string m_authType = string.Empty;
        private string m_name = string.Empty;
        private BoardPrincipal m_principal;
        public string AuthenticationType
        {
            get
            {
                return m_authType;
            }
        }

        public bool IsAuthenticated
        {
            get
            {
                return m_isAuthenticated;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public IPrincipal User
        {
            get { return m_principal; }
        }

        public BoardIdentity(ClaimSet claimset)
            : base()
        {
            // Only the first matching claim is read; its Resource, as a string, becomes Name.
            IEnumerator enumerator = claimset.FindClaims(ClaimTypes.Name, Rights.Identity).GetEnumerator();
            enumerator.MoveNext();
            // An empty resource string throws before any field is set, so the identity keeps its
            // empty default name and no principal is created.
            if (string.IsNullOrEmpty(((Claim)enumerator.Current).Resource.ToString()))
            {
               throw new Exception(Localize.Me("Invalid claim"));
            }
            m_authType = "BoardAuthentication";
            m_isAuthenticated = true;
            m_name = ((Claim)enumerator.Current).Resource.ToString();
            // The principal keeps this identity and returns it from Identity, so the two refer to
            // each other.
            m_principal = new BoardPrincipal(claimset, this);

        }
    }
}
