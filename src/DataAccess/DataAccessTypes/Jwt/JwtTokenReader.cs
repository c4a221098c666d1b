/*
 * Reads one named claim from a JSON Web Token's payload. GetClaim splits the token,
 * base64url-decodes the middle part and parses it as JSON, checks its exp time when asked, then
 * looks the claim up. Empty, wrongly shaped or undecodable tokens raise BoardSecurityException
 * with CannotAuthenticate.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BoardSharedStructures.Jwt
{
    /// <summary>
    /// Reads the claims of a JSON Web Token (header.payload.signature, base64url-encoded).
    /// </summary>
    internal static class JwtTokenReader
    {
        /// <summary>
        /// exp counts seconds from this UTC instant, so an exp of 3600 is one hour after it.
        /// </summary>
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        // Returns the given claim of the token's payload; with checkExpiration an expired token is refused.
        public static string GetClaim(string token, string claimName, bool checkExpiration)
        {
            if (string.IsNullOrEmpty(token))
                throw new BoardSecurityException("Missing token.", BoardErrorCodes.CannotAuthenticate);

            string[] parts = token.Split('.');
            // The token must have exactly three dot-separated parts; "a.b" or "a.b.c.d" is refused
            // before any decoding.
            if (parts.Length != 3)
                throw new BoardSecurityException("Invalid token.", BoardErrorCodes.CannotAuthenticate);

            JObject payload;
            try
            {
                payload = JObject.Parse(Encoding.UTF8.GetString(DecodeBase64Url(parts[1])));
            }
            catch (Exception ex)
            {
                throw new BoardSecurityException("Invalid token: " + ex.Message, BoardErrorCodes.CannotAuthenticate);
            }

            if (checkExpiration)
            {
                JToken exp = payload["exp"];
                // A token with no exp counts as expired, and one whose exp equals the current time
                // is already refused.
                if (exp == null || UnixEpoch.AddSeconds((double)exp) <= DateTime.UtcNow)
                    throw new BoardSecurityException("The token has expired.", BoardErrorCodes.CannotAuthenticate);
            }

            JToken claim = payload[claimName];
            return claim == null ? null : (string)claim;
        }

        private static byte[] DecodeBase64Url(string text)
        {
            string base64 = text.Replace('-', '+').Replace('_', '/');
            // Base64url drops the padding. A length of 2 mod 4 needs "==" and 3 needs "=". A
            // length of 1 mod 4 is left as is, fails in FromBase64String and becomes the "Invalid
            // token" error.
            switch (base64.Length % 4)
            {
                case 2: base64 += "=="; break;
                case 3: base64 += "="; break;
            }
            return Convert.FromBase64String(base64);
        }
    }
}
