using System.Security;
using System.Security.Permissions;



namespace BoardUtilities
{
    /// <summary>
    /// Determines if executing assembly has the permissions required to execute some action.
    /// </summary>
    /// <remarks>
    /// Uses <see cref="System.Security.CodeAccessPermission.Demand"/> combined with Try-Catch 
    /// to accomplish this task.
    /// </remarks>
    public class PermissionChecker
    {
        /// <summary>
        /// Determines whether current system belongs to a given domain. 
        /// </summary>
        public static bool RunsInWindowsDomain
        {
            get {
                return true;
            }
        }


        /// <summary>
        /// Determines if executing code can perform any action without the risk of exceptions. 
        /// </summary>
        public static bool IsFullTrust
        {
            get
            {
                // An unrestricted SecurityPermission serves as the probe for full trust.
                return IsPermissionGranted(
                    new SecurityPermission(PermissionState.Unrestricted));
            }
        }

        /// <summary>
        /// Checks if a given permission can be granted or not to the executing Assembly (.EXE).
        /// </summary>
        /// <param name="requestedPermission"><c>CodeAccessPermission</c> object</param>
        /// <returns><c>Boolean</c>: <c>True</c> if granted.</returns>
        public static bool IsPermissionGranted(CodeAccessPermission requestedPermission)
        {
            // Any exception from Demand counts as not granted, including a NullReferenceException
            // when requestedPermission is null.
            try
            {
                requestedPermission.Demand();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
