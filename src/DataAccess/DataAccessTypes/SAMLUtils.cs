/*
 * Turns a base64 SAML token into a user name. The text is decoded as UTF-8 XML, then the NameID
 * under an Assertion's Subject in the SAML 2.0 assertion namespace is read and trimmed. Bad
 * base64, bad XML or a missing or empty NameID raise BoardSecurityException with
 * CannotAuthenticate.
 */
using System;
using System.Text;
using System.Xml;
using BoardSharedStructures;

namespace BoardSAMLUtils
{
    /// <summary>
    /// Reads the SAML 2.0 token (a base64-encoded SAML response or assertion) handed over after a SAML sign-in.
    /// </summary>
    public static class SAMLUtils
    {
        private const string AssertionNamespace = "urn:oasis:names:tc:SAML:2.0:assertion";

        // Returns the user name: the NameID of the assertion's subject.
        public static string DecodeToken(string token)
        {
            if (string.IsNullOrEmpty(token))
                throw new BoardSecurityException("Missing SAML token.", BoardErrorCodes.CannotAuthenticate);

            // With no XmlResolver, external entities and DTD references named in the token are not
            // fetched while loading.
            var document = new XmlDocument { XmlResolver = null };
            try
            {
                document.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String(token)));
            }
            catch (Exception ex)
            {
                throw new BoardSecurityException("Invalid SAML token: " + ex.Message, BoardErrorCodes.CannotAuthenticate);
            }

            var names = new XmlNamespaceManager(document.NameTable);
            names.AddNamespace("saml", AssertionNamespace);
            // The leading // finds an Assertion at any depth, as the root or inside a Response,
            // and SelectSingleNode takes the first NameID in document order.
            XmlNode nameId = document.SelectSingleNode("//saml:Assertion/saml:Subject/saml:NameID", names);
            if (nameId == null || string.IsNullOrEmpty(nameId.InnerText))
                throw new BoardSecurityException("The SAML token names no user.", BoardErrorCodes.CannotAuthenticate);

            return nameId.InnerText.Trim();
        }
    }
}
