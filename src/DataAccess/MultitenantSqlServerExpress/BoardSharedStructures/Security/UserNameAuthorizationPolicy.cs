/*
 * Supplies caller identity to WCF authorization. The constructor captures a claim set, an
 * expiration time and a list of identities. Evaluate adds the claim set to the evaluation context,
 * appends the identities to the context's shared "Identities" property, and records the
 * expiration. It returns true to report that evaluation is complete.
 */
using System;
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;
using System.Collections.Generic;
using System.Security.Principal;

namespace BoardSharedStructures.Security
{

    /// <summary>
    /// Policy storing caller identities.
    /// </summary>
    public class UserNameAuthorizationPolicy : IAuthorizationPolicy
    {
        #region Public
        /// <summary>
        /// Expiration time
        /// </summary>
        public DateTime ExpirationTime
        {
            get { return m_expirationTime; }
        }

        /// <summary>
        /// Claims
        /// </summary>
        public ClaimSet ClaimSet
        {
            get
            {
                return m_claimSets;
            }
        }

        /// <summary>
        /// Id
        /// </summary>
        public string Id
        {
            get
            {
                // Id is the type's full name, so every instance reports the same Id.
                return typeof(UserNameAuthorizationPolicy).FullName;
            }
        }
        /// <summary>
        /// The claim issuer
        /// </summary>
        public ClaimSet Issuer
        {
            // The claims are reported as issued by the built-in System claim set.
            get { return ClaimSet.System; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="claimSet"></param>
        /// <param name="expirationTime">Expiration Time</param>
        /// <param name="identities">Authorization principal</param>
        public UserNameAuthorizationPolicy(ClaimSet claimSet, DateTime expirationTime, IList<IIdentity> identities)
        {
            m_claimSets = claimSet;
            m_expirationTime = expirationTime;
            m_identities = identities;
        }

        /// <summary>
        /// Evaluates and adds authorization information into the given evaluation context
        /// </summary>
        /// <param name="evaluationContext">evaluation context</param>
        /// <param name="state"></param>
        /// <returns>true</returns>
        public bool Evaluate(EvaluationContext evaluationContext, ref object state)
        {
            evaluationContext.AddClaimSet(this, m_claimSets);
            if (m_identities != null)
            {
                object obj;
                IList<IIdentity> list2;
                // An existing "Identities" list is reused so that identities added by other
                // policies are kept. When none exists, a list sized to this policy's identities is
                // created and stored.
                if (!evaluationContext.Properties.TryGetValue("Identities", out obj))
                {
                    list2 = new List<IIdentity>(m_identities.Count);
                    evaluationContext.Properties.Add("Identities", list2);
                }
                else
                {
                    list2 = obj as IList<IIdentity>;
                }
                foreach (IIdentity identity in m_identities)
                {
                    list2.Add(identity);
                }
            }
            // Passes this policy's expiration time to the evaluation context.
            evaluationContext.RecordExpirationTime(m_expirationTime);
            return true;
        }

        #endregion

        #region Private Members
        private ClaimSet m_claimSets;
        private IList<IIdentity> m_identities;
        private DateTime m_expirationTime;
        #endregion
    }

}
