/*
 * Declares Win32 imports from advapi32 and kernel32 for building SIDs, access-control lists and
 * security descriptors, and for named mutexes and named file mappings, along with the struct
 * layouts and flag values those calls take. The create and open imports return handles as int, and
 * MapViewOfFile, ReleaseMutex and WaitForSingleObject take them back as int. GetWin32ErrorMessage
 * turns an error code into system text. VarPtr pins an object so its address can be stored in a
 * native structure.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace BoardUtilities
{
    class ApiHelper
    {
        #region Variables

        internal const byte ACL_REVISION = 2;
        /// <summary>
        /// pAcl is a ref to the first byte of the ACL buffer, so the native side gets that byte's
        /// address and writes the new entry into the bytes after it. The buffer must already have
        /// been set up by InitializeAcl and must have room for the entry. A zero return means
        /// failure, and SetLastError keeps the code for Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "AddAccessAllowedAce", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int AddAccessAllowedAce(ref byte pAcl, int dwAceRevision, int AccessMask, IntPtr pSid);

        [DllImport("advapi32.dll", EntryPoint = "AddAccessDeniedAce", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int AddAccessDeniedAce(ref byte pAcl, int dwAceRevision, int AccessMask, IntPtr pSid);
        /// <summary>
        /// Only the first nSubAuthorityCount sub-authorities are used. The SID is allocated
        /// natively, its pointer is written to lpPSid, and it is released with FreeSid rather than
        /// by the garbage collector.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "AllocateAndInitializeSid", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int AllocateAndInitializeSid(ref SID_IDENTIFIER_AUTHORITY pIdentifierAuthority, byte nSubAuthorityCount, int nSubAuthority0, int nSubAuthority1, int nSubAuthority2, int nSubAuthority3, int nSubAuthority4, int nSubAuthority5, int nSubAuthority6, int nSubAuthority7, ref IntPtr lpPSid);
        [DllImport("kernel32", EntryPoint = "CloseHandle", SetLastError = true)]
        internal static extern bool CloseHandle(IntPtr hFile);
        /// <summary>
        /// The explicit A entry point together with VBByRefStr passes the name as a by-reference
        /// ANSI string. The two size halves form one 64-bit maximum size, so dwMaximumSizeHigh is 0
        /// for mappings under 4 GB.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "CreateFileMappingA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern int CreateFileMapping(IntPtr hFile, ref SECURITY_ATTRIBUTES lpFileMappigAttributes, int flProtect, int dwMaximumSizeHigh, int dwMaximumSizeLow, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpName);
        /// <summary>
        /// bInitialOwner is a Win32 BOOL, so any non-zero value asks for ownership at creation.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "CreateMutexA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int CreateMutex(ref SECURITY_ATTRIBUTES lpMutexAttributes, int bInitialOwner, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpName);
        /// <summary>
        /// CharSet and ExactSpelling are not set, so the runtime marshals ANSI and resolves the
        /// A-suffixed export. The StringBuilder is filled in place.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "FormatMessage")]
        private static extern int FormatMessage(int dwFlags, IntPtr lpSource, int dwMessageId, int dwLanguageId, System.Text.StringBuilder lpBuffer, int nSize, IntPtr Arguments);
        private const int FORMAT_MESSAGE_FROM_SYSTEM = 0x1000;
        /// <summary>
        /// SidStart holds only the first four bytes of the SID, and the rest of the SID runs past
        /// the struct inside the ACL buffer.
        /// </summary>
        internal struct ACCESS_ALLOWED_ACE
        {
            internal ACE_HEADER Header;
            internal int Mask;
            internal int SidStart;
        }

        internal struct ACCESS_DENIED_ACE
        {
            internal ACE_HEADER Header;
            internal int Mask;
            internal int SidStart;
        }

        /// <summary>
        /// AceSize is the entry's full byte length including its SID, so the entries in an ACL
        /// follow one another at AceSize steps.
        /// </summary>
        internal struct ACE_HEADER
        {
            internal byte AceStructure;
            internal byte AceFlags;
            internal short AceSize;
        }

        /// <summary>
        /// This is the eight-byte header at the start of an ACL buffer: AclSize counts the whole
        /// buffer and AceCount the entries after it.
        /// </summary>
        internal struct ACL
        {
            internal byte AclRevision;
            internal byte Sbz1;
            internal short AclSize;
            internal short AceCount;
            internal short Sbz2;
        }
        [DllImport("advapi32.dll", EntryPoint = "FreeSid", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern void FreeSid(IntPtr pSid);
        [DllImport("advapi32.dll", EntryPoint = "GetLengthSid", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int GetLengthSid(IntPtr pSid);
        [DllImport("advapi32.dll", EntryPoint = "GetSidIdentifierAuthority", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern IntPtr GetSidIdentifierAuthority(IntPtr pSid);
        /// <summary>
        /// FormatMessage fills a 1024-character buffer and only the cnt characters it reports are
        /// kept. When there is no message for the code, cnt is 0 and the result is an empty string
        /// rather than an exception.
        /// </summary>
        internal static string GetWin32ErrorMessage(int lcError)
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder(1024);
            int cnt = FormatMessage(FORMAT_MESSAGE_FROM_SYSTEM, IntPtr.Zero, lcError, 0, str, 1024, IntPtr.Zero);
            return str.ToString(0, cnt);
        }
        internal const int GENERIC_ALL = 0x10000000;
        [DllImport("advapi32.dll", EntryPoint = "InitializeAcl", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int InitializeAcl(ref byte pAcl, int nAclLength, int dwAclRevision);
        [DllImport("advapi32.dll", EntryPoint = "InitializeSecurityDescriptor", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int InitializeSecurityDescriptor(ref SECURITY_DESCRIPTOR pSecurityDescriptor, int dwRevision);
        /// <summary>
        /// As an int, -1 has the same bits as 0xFFFFFFFF, which WaitForSingleObject treats as
        /// waiting with no time limit.
        /// </summary>
        internal const int INFINITE = -1;
        [DllImport("advapi32.dll", EntryPoint = "IsValidSid", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int IsValidSid(IntPtr pSid);
        /// <summary>
        /// hFileMappingObject is the int handle from CreateFileMapping or OpenFileMapping. A zero
        /// dwNumberOfBytesToMap maps the rest of the mapping from the offset.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "MapViewOfFile", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr MapViewOfFile(int hFileMappingObject, int dwDesiredAccess, int dwFileOffsetHigh, int dwFileOffsetLow, int dwNumberOfBytesToMap);
        internal const int MUTANT_QUERY_STATE = 0x1;
        /// <summary>
        /// This equals STANDARD_RIGHTS_REQUIRED | SYNCHRONIZE | MUTANT_QUERY_STATE: 0xF0000 +
        /// 0x100000 + 0x1 = 0x1F0001.
        /// </summary>
        internal const int MUTEX_ALL_ACCESS = 0x1F0001;
        internal const int MUTEX_MODIFY_STATE = 0x1;
        [DllImport("kernel32", EntryPoint = "OpenFileMappingA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern int OpenFileMapping(int dwDesiredAccess, int bInheritHandle, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpName);
        [DllImport("kernel32", EntryPoint = "OpenMutexA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int OpenMutex(int dwDesiredAccess, int bInheritHandle, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpName);
        internal const int PAGE_READWRITE = 0x4;
        [DllImport("kernel32", EntryPoint = "ReleaseMutex", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int ReleaseMutex(int hMutex);
        /// <summary>
        /// pDacl points at an ACL buffer built with InitializeAcl and the Add...Ace imports. That
        /// buffer must stay at the same address while the descriptor is in use.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "SetSecurityDescriptorDacl", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int SetSecurityDescriptorDacl(ref SECURITY_DESCRIPTOR pSecurityDescriptor, int bDaclPresent, IntPtr pDacl, int bDaclDefaulted);
        internal const int SECURITY_DESCRIPTOR_REVISION = 1;
        /// <summary>
        /// nLength has to be set to the struct's size before the struct is passed.
        /// lpSecurityDescriptor holds a raw address, such as the one VarPtr returns.
        /// </summary>
        internal struct SECURITY_ATTRIBUTES
        {
            internal int nLength;
            internal long lpSecurityDescriptor;
            internal int bInheritHandle;
        }
        /// <summary>
        /// Size = 40 reserves a fixed 40-byte block whatever the field layout, and
        /// InitializeSecurityDescriptor fills it in place through its ref parameter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Size = 40)]
        internal struct SECURITY_DESCRIPTOR
        {
            internal byte Revision;
            internal byte Sbz1;
            internal int Control;
            internal int Owner;
            internal int Group;
            internal ApiHelper.ACL Sacl;
            internal ApiHelper.ACL Dacl;
        }

        internal const int SECURITY_WORLD_RID = 0;
        /// <summary>
        /// ByValArray with SizeConst 6 marshals Value inline as six bytes, so the array must be
        /// allocated with length 6 before the struct is passed.
        /// </summary>
        internal struct SID_IDENTIFIER_AUTHORITY
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = UnmanagedType.U1)]
            internal byte[] Value;
        }
        internal const int STANDARD_RIGHTS_REQUIRED = 983040;

        internal const int STATUS_ABANDONED_WAIT_0 = 128;
        internal const int STATUS_WAIT_0 = 0;
        internal const int SYNCHRONIZE = 1048576;

        /// <summary>
        /// These are WaitForSingleObject results: 0 means the object was signalled, 128 (0x80)
        /// means a mutex owner exited without releasing it, and 258 (0x102) means the timeout ran
        /// out.
        /// </summary>
        internal const int WAIT_ABANDONED = 128;
        internal const int WAIT_OBJECT_0 = 0;
        internal const int WAIT_TIMEOUT = 258;
        internal const int WRITE_DAC = 262144;
        internal const int WRITE_OWNER = 524288;

        #region Utility Functions

        // The object stays pinned until the caller frees the handle, after the native call that uses the address.
        internal static long VarPtr(object o, out System.Runtime.InteropServices.GCHandle handle)
        {
            // A pinned handle keeps the garbage collector from moving o. Alloc with Pinned throws
            // for objects that hold references, so o has to be blittable, such as a byte array.
            handle = System.Runtime.InteropServices.GCHandle.Alloc(o, System.Runtime.InteropServices.GCHandleType.Pinned);
            // The address is widened to a long so it fits
            // SECURITY_ATTRIBUTES.lpSecurityDescriptor.
            long address = handle.AddrOfPinnedObject().ToInt64();
            return address;
        }
        [DllImport("kernel32", EntryPoint = "UnmapViewOfFile")]
        internal static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);
        [DllImport("kernel32", EntryPoint = "WaitForSingleObject", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        internal static extern int WaitForSingleObject(int hHandle, int dwMilliseconds);

        #endregion

        #endregion
    }
}
