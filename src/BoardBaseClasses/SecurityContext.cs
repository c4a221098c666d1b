/*
 * Process-wide singleton, created lazily on first access to Current, that holds a list of saved
 * password strings.
 */
using BoardSharedStructures;
using System.Collections.Generic;
using BoardUtilities;

namespace BoardBaseClasses {
    public class SecurityContext {
        private SecurityContext() { }
        private static SecurityContext m_instance;
        public static SecurityContext Current  {
            get {
                if (m_instance == null) {
                    m_instance = new SecurityContext();
                }
                return m_instance; 
            }  
        }

        private List<string> m_savedPasswords;

        /// <summary>
        /// Lazily creates an empty list, so the getter returns a list even after the setter has
        /// stored null.
        /// </summary>
        public List<string> SavedPasswords {
            get {
                if (m_savedPasswords == null) {
                    m_savedPasswords = new List<string>();
                }
                return m_savedPasswords;
            }
            set { m_savedPasswords = value; }
        } 

    }
}
