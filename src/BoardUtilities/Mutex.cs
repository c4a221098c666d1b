using System;
using System.Runtime.InteropServices;

using BoardUtilities.Globalization;




namespace BoardUtilities
{
    /// <summary>
    /// Provides blocking functionality across web service instances.
    /// </summary>
    internal sealed class Mutex : IDisposable   
    {
        /// <summary>
        /// The name of the mutex handle.
        /// </summary>
        string mName = "";

        /// <summary>
        /// The handle to the mutex.
        /// </summary>
        int     mMutex = 0;



        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lcName"></param>
        public Mutex( string lcName )
        {
            mName = lcName;
        }


        /// <summary>
        /// Closes the mutex.
        /// </summary>
        public void Close()
        {
            Dispose();
        }


        /// <summary>
        /// Creates the mutex securable by all users.
        /// </summary>
        private void Create()
        {
            // Declares and initializes the SECURITY_DESCRIPTOR structure.
            ApiHelper.SECURITY_DESCRIPTOR sdMutexAccess =
                new ApiHelper.SECURITY_DESCRIPTOR();

            // Initializes the SECURITY_DESCRIPTOR structure.
            if ( ApiHelper.InitializeSecurityDescriptor( ref sdMutexAccess, 1) == 0)
                throw ( new Exception( string.Format( Localize.Me( "InitializeSecurityDescriptor failed: {0}" ), 
                    ApiHelper.GetWin32ErrorMessage( Marshal.GetLastWin32Error() ) ) ) );

            // Sets information in an access control list (ACL) into the 
            // discretionary access control list (DACL) of the absolute format 
            // security descriptor. 
            // Here all access is provided to the users of the this computer. 
            IntPtr NullDacl = new IntPtr(0);
            if ( ApiHelper.SetSecurityDescriptorDacl( ref sdMutexAccess, 1, NullDacl, 0 ) == 0 )
                throw( new Exception( string.Format( Localize.Me( "SetSecurityDescriptorDacl failed: {0}" ), 
                    ApiHelper.GetWin32ErrorMessage( Marshal.GetLastWin32Error() ) ) ) );

            // Sets the security attributes for the mutex object.
            ApiHelper.SECURITY_ATTRIBUTES saMutexAccess =
                new ApiHelper.SECURITY_ATTRIBUTES();
            saMutexAccess.nLength = Marshal.SizeOf( saMutexAccess ); 
            saMutexAccess.bInheritHandle = 0; 
            GCHandle pinned;
            saMutexAccess.lpSecurityDescriptor = ApiHelper.VarPtr(sdMutexAccess, out pinned);


            mMutex = ApiHelper.CreateMutex( ref saMutexAccess, 0, ref mName );
            pinned.Free();
            if( mMutex == 0 )
            {
                throw( new Exception( 
                    string.Format( Localize.Me( "CreateMutex failed: {0}" ), Marshal.GetLastWin32Error() ) ) );
            }
        }



        #region IDisposable Members
        /// <summary>
        /// Disposes of this instance.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }
        /// <summary>
        /// Closes the mutex handle if it is still open.
        /// </summary>
        /// <param name="lcDisposing"></param>
        private void Dispose( bool lcDisposing )
        {
            lock (this)
            {
                // Release the mutex...
                if(mMutex != 0)
                {
                    IntPtr hMutex = new IntPtr(mMutex);
                    ApiHelper.CloseHandle(hMutex);
                    mMutex = 0;
                }
            }
        }

        /// <summary>
        /// Called by the garbage collector.
        /// </summary>
        ~Mutex()
        {
            Dispose(false);
        }
        #endregion



        /// <summary>
        /// Releases the mutex so that the next process in the wait queue can acquire it.
        /// </summary>
        public void Release()
        {
            if( mMutex != 0 )
            {
                if( ApiHelper.ReleaseMutex( mMutex ) == 0 )
                {
                    throw( new Exception( 
                        string.Format( Localize.Me( "ReleaseMutex failed: {0}" ), 
                            Marshal.GetLastWin32Error() ) ) );
                }
                ApiHelper.CloseHandle( new IntPtr( mMutex ) );
                mMutex = 0;
            }
        }


        /// <summary>
        /// Blocks the processes to follow until the current process releases the mutex.
        /// </summary>
        public void Wait()
        {
            Create();

            switch( ApiHelper.WaitForSingleObject( mMutex, ApiHelper.INFINITE ) )
            {
                case ApiHelper.WAIT_OBJECT_0:
                    return;
                case ApiHelper.WAIT_TIMEOUT:
                    throw( new Exception( Localize.Me( "Timed out waiting for mutex-ownership." )));
                case ApiHelper.WAIT_ABANDONED:
                    throw( new Exception( Localize.Me( "WAIT_ABANDONED returned by WaitForSingleObject") ) );
                default:
                    throw( new Exception( Localize.Me( "Unexpected result returned by WaitForSingleObject") ) );
            }
        }
    }
}
