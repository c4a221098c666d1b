/*
 * Holds a user's roles, taken from the Resource of each Sid claim held with the PossessProperty
 * right, and answers role checks by exact, case-sensitive string match.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;
using System.Security.Principal;

namespace BoardSharedStructures.Security
{
    public class BoardPrincipal : IPrincipal
    {
        private BoardIdentity m_identity;
        public IIdentity Identity
        {
            get { return m_identity; }
        }

        private List<string> m_roles = new List<string>();

        public BoardPrincipal(ClaimSet claimset, BoardIdentity identity)
        {
            foreach (Claim rolesClaim in claimset.FindClaims(ClaimTypes.Sid, Rights.PossessProperty))
            {
                m_roles.Add(rolesClaim.Resource.ToString());
            }
            m_identity = identity;
        }

        public bool IsInRole(string role)
        {
            return m_roles.Contains(role);
        }
    }
}
