namespace BoardSharedStructures.Security
{
    /// <summary>
    /// Outcome of a password check (BoardUser.CheckPassword, Utils.isPwdOk).
    /// </summary>
    public enum CheckPasswordResult
    {
        LoginSucceded,
        LoginFailed,
        /// <summary>
        /// The password matched an old SHA1 hash, which has been replaced by the SHA512 one.
        /// </summary>
        UserPwdMigrated
    }
}
