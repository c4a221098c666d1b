using System;
using System.DirectoryServices;
using System.Web.Security;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using BoardUtilities.Globalization;

namespace BoardSharedStructures.Security
{
    public static class LDAPAuthenticator
    {
        // Authenticates the logon using the Ldap web settings found in the server setting
        public static void LDAPAuthenticate(string username, string password, string customBaseDN)
        {
            // With LDAP off the user is reported as unknown rather than as failing authentication.
            // The groups from the overload are discarded.
            if (!ServerSettings.Default.UseLDAP)
                throw new BoardSecurityException(BoardErrorCodes.UnknownUsername);
        
            LDAPAuthenticate(username, password, customBaseDN, ServerSettings.Default.LDAP_Path, 
                ServerSettings.Default.LDAP_UseSearchFilter, ServerSettings.Default.LDAP_SearchFilter, 
                ServerSettings.Default.LDAP_IsAnonymous, ServerSettings.Default.LDAP_User, 
                ServerSettings.Default.LDAP_Password);
        }        

        //------------------------------------------------------------------------
        // Authenticates the username and password with the configured LDAP server.
        //------------------------------------------------------------------------
        public static ReadOnlyCollection<string> LDAPAuthenticate(        // Returns an empty Collection if the user groups can't be retrieved
          string logonUsername,     // Username to validate
          string logonPassword,     // Password to validate
          string customBaseDN,
          string ldapPath, 
          bool ldapUseSearchFilter,
          string ldapSearchFilter,
          bool ldapAnonymous,
          string ldapusername,
          string ldapPassword)
        {
            //---------------------------------------------------------------------
            // 1. Create authentication string (and search string if necessary) - think base search path.
            //---------------------------------------------------------------------
            string adPath = CreateAuthenticationString(ldapPath, logonUsername, customBaseDN);
            string serverString = CreateServerString(ldapPath, logonUsername, customBaseDN);

            //If we should be using a prefilter to find our user string we do a dummy search here
            if (ldapUseSearchFilter)
            {
                // The username is escaped for filter syntax. "a*b" becomes "a\2ab".
                string searchFilterString = CreateSearchFilterString(ldapSearchFilter, logonUsername, customBaseDN);

                DirectoryEntry searchEntry = null;
                try
                {
                    if (ldapAnonymous)
                        searchEntry = new DirectoryEntry(serverString, String.Empty, string.Empty, AuthenticationTypes.Anonymous); // username etc must be blank to do anon logon
                    else
                        searchEntry = new DirectoryEntry(serverString, ldapusername, ldapPassword, AuthenticationTypes.ServerBind);

                    // Reading NativeObject forces the bind, so bad service credentials throw here.
                    object nativeObject = searchEntry.NativeObject;

                    DirectorySearcher searcher = new DirectorySearcher(searchEntry);
                    searcher.Filter = searchFilterString;
                    searcher.SearchScope = SearchScope.Subtree;

                    SearchResult result = searcher.FindOne();
                    if (result == null)
                        throw new Exception(Localize.Me("User not found in the LDAP directory."));

                    // The DN of the entry found replaces the template-built bind name.
                    adPath = RemoveServerName(result.Path);
                }
                catch (Exception ex)
                {
                    // Every failure in the search step, including "not found", surfaces as
                    // CannotAuthenticate carrying the inner message.
                    throw new BoardSecurityException(ex.Message, BoardErrorCodes.CannotAuthenticate);
                }
                finally
                {
                    if (searchEntry != null)
                        searchEntry.Close();
                }
            }

            //-------------------------------------------------------------------
            // 2. Set up a DirectoryEntry using our authentication string; we 
            //    use this to initiate authentication and, if successful, to 
            //    retrieve the given user group memberships.
            //-------------------------------------------------------------------
            if (string.IsNullOrEmpty(logonPassword))
                throw new BoardSecurityException(BoardErrorCodes.CannotAuthenticate);

            // The empty-password check above must stay. A simple bind with an empty password is
            // treated by LDAP as unauthenticated and can succeed for any name.
            DirectoryEntry entry = null;            
            try
            {
                // Create a DirectoryEntry using our user and Password.
                entry = new DirectoryEntry(serverString, adPath, logonPassword, AuthenticationTypes.ServerBind);

                // Force authentication by making a call; an exception will
                // be thrown if there is an authentication failure.
                object nativeObject = entry.NativeObject;

                //-------------------------------------------------------------------
                // 3. Retrieve the user group memberships.
                //-------------------------------------------------------------------
                try
                {
                    // Search through "memberOf" property to find group memberships.
                    DirectorySearcher searcher = new DirectorySearcher(entry);
                    searcher.Filter = "(objectClass=*)";
                    searcher.PropertiesToLoad.Add("memberOf");
                    // Failures from here on come after a successful bind. They yield an empty
                    // collection, not an error, so "no groups" and "lookup failed" look the same.
                    SearchResult result = searcher.FindOne();
                    {
                        List<string> groups = new List<string>();
                        if (result != null)
                        {
                            // Only the leading RDN of each group DN is kept, and only when it
                            // starts with "CN=" or "cn=". "CN=Admins,OU=G,DC=x" gives "Admins".
                            for (int propertyCounter = 0; propertyCounter < result.Properties["memberOf"].Count; propertyCounter++)
                            {
                                string fullGroupName = result.Properties["memberOf"][propertyCounter] as string;
                                if (fullGroupName != null)
                                {
                                    string[] splittedNames = fullGroupName.Split(',');
                                    if (splittedNames != null && splittedNames.Length > 0 && splittedNames[0] != null)
                                    { 
                                        if (splittedNames[0].StartsWith("CN=") || splittedNames[0].StartsWith("cn="))
                                        {
                                            groups.Add(splittedNames[0].Substring(3));
                                        }
                                    }
                                }
                            }
                        }
                        return groups.AsReadOnly();
                    }
                }
                catch (Exception)
                {
                    //Something failed while attempting to retrieve the user groups
                    //so... return an empty IList
                    return (new List<string>()).AsReadOnly();
                }
            }
            catch (Exception ex)
            {
                // A wrong password fails at the NativeObject read above and ends up here.
                throw new BoardSecurityException(Localize.Me(ex.Message), BoardErrorCodes.CannotAuthenticate);
            }
            finally
            {
                if (entry != null)
                    entry.Close();
            }
        }

        /// <summary>
        /// Throws on a failed bind and returns nothing on success. The entry is closed either way.
        /// </summary>
        public static void LDAPTestCredentials(string LdapPath, bool IsAnonymous, string LdapUser, string LdapPassword)
        {
            DirectoryEntry entry = null;
            try
            {
                // Create a DirectoryEntry using our username and password.
                if (IsAnonymous)
                    entry = new DirectoryEntry(LdapPath, String.Empty, string.Empty, AuthenticationTypes.Anonymous);
                else
                    entry = new DirectoryEntry(LdapPath, LdapUser, LdapPassword, AuthenticationTypes.ServerBind);

                // Force authentication by making a call; an exception will
                // be thrown if there is an authentication failure.
                object nativeObject = entry.NativeObject;
            }
            finally
            {
                if (entry != null)
                    entry.Close();
            }
        }

        // Building the string for DirectoryEntry initialization.
        public static string CreateAuthenticationString(string ldapPath, string username, string customBaseDN)
        {
            //-----------------------------------------------------------------------
            // 1. Parse and replace values that come from the Board Server settings file
            //-----------------------------------------------------------------------
            string myCustomBaseDN = customBaseDN;

            //add replacer tokens
            string[] tokens = new[]{
                "[un]"
            };

            // Replace the token with the value of the editbox
            string cs = ReplaceTokens(myCustomBaseDN, tokens, new string[] { username });

            //-----------------------------------------------------------------------
            // 2. Construct the string, include server part since this complicates things
            // otherwise
            //-----------------------------------------------------------------------
            string serverString = CreateServerString(ldapPath, username, cs);

            // Throws UriFormatException if the substituted ldapPath is not an absolute URI.
            return RemoveServerName(serverString);
        }

        public static string CreateServerString(string ldapPath, string username, string customBaseDN)
        {
            string myCustomBaseDN = customBaseDN;

            //add replacer tokens
            string[] tokens = new[]{
                "[un]"
            };

            // Replace the token with the value of the editbox
            string cs = ReplaceTokens(myCustomBaseDN, tokens, new string[] { username });

            //-----------------------------------------------------------------------
            // 2. Construct the string
            //-----------------------------------------------------------------------
            string LDAPPath = ldapPath;
            // [un] is replaced before [cs]. cs has already had its own [un] filled with the same
            // username.
            string[] tokens2 = new[]{
                "[un]",
                "[cs]"
            };
            // Replace the token with the value of the editbox
            string serverString = ReplaceTokens(LDAPPath, tokens2, new string[] { username, cs });

            return serverString;
        }

        public static string CreateSearchFilterString(string searchFilter, string username, string customBaseDN)
        {
            //-----------------------------------------------------------------------
            // 1. Parse and replace values of the custom base DN
            //-----------------------------------------------------------------------
            string cs = customBaseDN;
            // The escaped name is used both directly and inside cs, so the base DN text in a
            // filter gets filter escaping.
            string filterUsername = EscapeFilterValue(username);

            //add replacer tokens
            string[] tokens = new[]{
                "[un]"
            };

            // Replace the token with the value of the editbox
            cs = ReplaceTokens(cs, tokens, new string[] { filterUsername });

            //-----------------------------------------------------------------------
            // 2. Construct the string
            //-----------------------------------------------------------------------
            string LDAPPath = searchFilter;
            string[] tokens2 = new[]{
                "[un]",
                "[cs]"
            };
            // Replace the token with the value of the editbox
            string serverString = ReplaceTokens(LDAPPath, tokens2, new string[] { filterUsername, cs });

            return serverString;
        }

        // Escapes the characters that have a special meaning in an LDAP search filter
        private static string EscapeFilterValue(string value)
        {
            // Null and empty are returned as they are.
            if (string.IsNullOrEmpty(value))
                return value;

            var builder = new System.Text.StringBuilder();
            foreach (char ch in value)
            {
                switch (ch)
                {
                    // Works character by character, so escapes already written are never escaped
                    // again. "a(b)" becomes "a\28b\29".
                    case '\\': builder.Append("\\5c"); break;
                    case '*': builder.Append("\\2a"); break;
                    case '(': builder.Append("\\28"); break;
                    case ')': builder.Append("\\29"); break;
                    case '\0': builder.Append("\\00"); break;
                    default: builder.Append(ch); break;
                }
            }
            return builder.ToString();
        }

        // Token replacer
        private static string ReplaceTokens(string subject, string[] search, string[] replace)
        {
            // A null or empty subject, or search and replace arrays of different length, return
            // the subject unchanged instead of throwing.
            if (string.IsNullOrEmpty(subject))
               return subject;

            if (search == null || search.Length == 0
                || replace == null
                || replace.Length != search.Length)
               return subject;

            string result = subject;
            // Replacements run in array order, each over the result of the previous one.
            for (int i = 0; i < search.Length; i++)
               result = result.Replace(search[i], replace[i]);

            return result;
        }

        /// <summary>
        /// Returns the local path, not the full path (with the server name).
        /// </summary>
        /// <param name="completeUri"></param>
        /// <returns></returns>
        private static string RemoveServerName(string completeUri)
        {
            var u = new Uri(completeUri);
            return u.LocalPath.Substring(1);
        }
    }
}
