namespace BoardSharedStructures.Jwt
{
    /// <summary>
    /// Tokens issued by the Board web server: the user is the token's unique_name claim.
    /// </summary>
    public static class WebTokenManager
    {
        public static string GetUser(string token, bool checkExpiration)
        {
            return JwtTokenReader.GetClaim(token, "unique_name", checkExpiration);
        }
    }
}
