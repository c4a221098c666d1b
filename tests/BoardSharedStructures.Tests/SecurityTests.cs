/*
 * Checks the security types: password hashing and the equality operators on users and profiles,
 * loading a stored user from XML, password complexity and history rules, an identity and principal
 * built from a claim set, the authorization policy writing into an evaluation context, and user
 * names read from JWT and SAML claim tokens. The nested Context only records what the policy adds,
 * so the test can inspect it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IdentityModel.Claims;
using System.IdentityModel.Policy;
using System.Linq;
using System.Security.Principal;
using System.Text;
using BoardSharedStructures.Security;
using Xunit;

namespace BoardSharedStructures.Tests
{
    public class SecurityTests
    {
        // The evaluation context that WCF hands to an authorization policy.
        class Context : EvaluationContext
        {
            readonly List<ClaimSet> _sets = new List<ClaimSet>();
            readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
            public DateTime Expiration;
            public override ReadOnlyCollection<ClaimSet> ClaimSets { get { return _sets.AsReadOnly(); } }
            /// <summary>
            /// Generation is the number of claim sets added so far.
            /// </summary>
            public override int Generation { get { return _sets.Count; } }
            public override IDictionary<string, object> Properties { get { return _properties; } }
            public override void AddClaimSet(IAuthorizationPolicy policy, ClaimSet claimSet) { _sets.Add(claimSet); }
            /// <summary>
            /// Keeps the expiry the policy records, for the check after Evaluate.
            /// </summary>
            public override void RecordExpirationTime(DateTime expirationTime) { Expiration = expirationTime; }
        }

        static string Base64Url(string text)
        {
            // Base 64 with the padding removed and + and / swapped for - and _, the URL-safe form
            // token segments use.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        static string Jwt(string payload)
        {
            // Joins an encoded header, an encoded payload and a fixed last segment with dots.
            return Base64Url("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." + Base64Url(payload) + ".c2ln";
        }

        [Fact]
        public void PasswordHashAndUserAndProfileEquality()
        {
            // SHA-1 of the UTF-16 bytes of "secret", in base 64
            Assert.Equal("mt5DVBldiTF8CcYk2QOqAqRmLW1=", BoardAuthenticationObject.ComputePasswordHashSHA1("secret"));
            // A null password hashes to an empty string rather than throwing.
            Assert.Equal(string.Empty, BoardAuthenticationObject.ComputePasswordHashSHA1(null));

            BoardAuthenticationObject ann = new BoardUser("ann") { CommonProfile = "Sales" };
            // Users compare equal by name and profile; a different profile, a group of another
            // type, or null makes them unequal, and comparing with null does not throw.
            Assert.True(ann == new BoardUser("ann") { CommonProfile = "Sales" });
            Assert.True(ann != new BoardUser("ann") { CommonProfile = "Admin" });
            Assert.True(ann != new WinGroup("Planners") { CommonProfile = "Sales" });
            Assert.True(ann != null);

            // A factory, so each profile below starts from fresh, equal lists.
            Func<BoardSecurityProfile> profile = () => new BoardSecurityProfile
            {
                ProfileName = "Sales", License = LicenseType.User, AllowCapsulesFolders = CapsulesAccessMode.AllowAccessToListedSubFolders,
                CapsulesFolders = new List<string> { "Budget" }
            };
            var a = profile();
            a.DatabaseProfiles.Add("Sales DB", "Reader");
            var b = profile();
            b.DatabaseProfiles.Add("Sales DB", "Reader");
            // Equal database-profile entries keep two profiles equal; each later variant changes
            // one thing, the role, license, subscribe flag or folder list, and breaks equality.
            Assert.True(a == b);
            var c = profile();
            c.DatabaseProfiles.Add("Sales DB", "Writer");
            Assert.True(a != c);
            var d = profile();
            d.License = LicenseType.Mobile;
            Assert.True(profile() != d);
            var e = profile();
            e.DenySubscribeAndSendTo = true;
            Assert.True(profile() != e);
            var f = profile();
            f.CapsulesFolders.Add("HR");
            Assert.True(profile() != f);
            // a profile's folder profiles go through the data-contract serializer
            var g = profile();
            g.FolderProfiles.Add(Guid.NewGuid());
            Assert.Equal(g.FolderProfiles, UtilitiesTests.DataContractClone(g).FolderProfiles);

            // a stored user keeps its lockout count and password date when it is loaded
            var stored = (BoardUser)new System.Xml.Serialization.XmlSerializer(typeof(BoardUser)).Deserialize(new System.IO.StringReader(
                "<BoardUser xmlns='" + ServerSettings.BOARD_NAMESPACE + "' Name='ann' FailedLoginCount='6' ForceOnNextLogin='true' PasswordHash='h1' LastPasswordChange='2020-01-02T00:00:00'/>"));
            Assert.Equal(6, stored.FailedLoginCount);
            Assert.Equal(new DateTime(2020, 1, 2), stored.LastPasswordChange);
        }

        [Fact]
        public void PasswordPolicyRules()
        {
            string message;
            // Passes with an empty message; the failing inputs lack an upper-case letter, have
            // only seven characters, or lack a digit.
            Assert.True(SecurityServiceUtils.CheckPasswordComplexity("Budget2024", out message));
            Assert.Equal(string.Empty, message);
            Assert.False(SecurityServiceUtils.CheckPasswordComplexity("budget2024", out message));
            Assert.NotEmpty(message);
            Assert.False(SecurityServiceUtils.IsPasswordComplex("Bud2024"));
            Assert.False(SecurityServiceUtils.IsPasswordComplex("BudgetBudget"));

            var lastUsed = new List<string> { "Budget2023", "Budget2024" };
            // A password already in the history is reported as found, with a message; a new one is
            // not, and the message is empty.
            Assert.True(SecurityServiceUtils.IsPasswordInsideLastUsed("Budget2024", lastUsed, out message));
            Assert.NotEmpty(message);
            Assert.False(SecurityServiceUtils.IsPasswordInsideLastUsed("Budget2025", lastUsed, out message));
            Assert.Equal(string.Empty, message);
        }

        [Fact]
        public void IdentityPrincipalPolicyAndClaims()
        {
            var claims = new DefaultClaimSet(
                new Claim(ClaimTypes.Name, "ann", Rights.Identity),
                new Claim(ClaimTypes.Sid, "Planners", Rights.PossessProperty));
            // The Name claim gives the identity's name, and the Sid claim's value acts as a role
            // of its principal.
            BoardIdentity identity = new BoardSAMLIdentity(claims);
            Assert.Equal("ann", identity.Name);
            Assert.True(identity.IsAuthenticated);
            Assert.True(identity.User.IsInRole("Planners"));
            Assert.False(identity.User.IsInRole("Admins"));
            // The principal points back to the very same identity object.
            Assert.Same(identity, identity.User.Identity);

            var expiry = new DateTime(2030, 1, 1);
            var policy = new UserNameAuthorizationPolicy(claims, expiry, new List<IIdentity> { identity });
            var context = new Context();
            object state = null;
            // Evaluate returns true after adding the claim set, storing the identities under the
            // "Identities" property and recording the expiry.
            Assert.True(policy.Evaluate(context, ref state));
            Assert.Same(claims, context.ClaimSets.Single());
            Assert.Same(identity, ((IList<IIdentity>)context.Properties["Identities"]).Single());
            Assert.Equal(expiry, context.Expiration);

            // The web claim reads the unique_name field of the token payload; the non-web claim
            // below gets its name from email.
            Assert.Equal("ann", new JWTClaim { IsWeb = true, Token = Jwt("{\"unique_name\":\"ann\"}") }.GetUserName());
            Assert.Equal("ann@board.test", new JWTClaim { Token = Jwt("{\"email\":\"ann@board.test\"}") }.GetUserName());
            string saml = "<samlp:Response xmlns:samlp=\"urn:oasis:names:tc:SAML:2.0:protocol\"><saml:Assertion xmlns:saml=\"urn:oasis:names:tc:SAML:2.0:assertion\">"
                + "<saml:Subject><saml:NameID>ann</saml:NameID></saml:Subject></saml:Assertion></samlp:Response>";
            // The SAML token is the base-64 response XML; its NameID gives the user name.
            Assert.Equal("ann", new SAMLEncryptedUserNameClaim { Token = Convert.ToBase64String(Encoding.UTF8.GetBytes(saml)) }.GetUserName());
            // The base claim type cannot read a name and throws.
            Assert.Throws<NotSupportedException>(() => new BoardClaim().GetUserName());
        }

        [Fact]
        public void IdentityRefusesAnEmptyNameClaim()
        {
            var claims = new DefaultClaimSet(new Claim(ClaimTypes.Name, "", Rights.Identity));
            // Assert.Throws matches the exact type, so an empty name must raise a plain Exception.
            Assert.Throws<Exception>(() => new BoardIdentity(claims));
        }
    }
}
