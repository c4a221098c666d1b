namespace BoardSharedStructures.Jwt
{
    /// <summary>
    /// Tokens issued by the Board cloud sign-in: the user is the token's email claim.
    /// </summary>
    public static class CloudTokenManager
    {
        public static string GetUser(string token, bool checkExpiration)
        {
            return JwtTokenReader.GetClaim(token, "email", checkExpiration);
        }
    }
}
