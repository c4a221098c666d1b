/*
 * Stores objects, serialized with BinaryFormatter, in named paging-file mappings so other
 * processes can read them back by key. Each key gets its own named mapping and its own named
 * Mutex, both built from the cache name, so work on one key is serialized across processes while
 * different keys don't block each other. Assign writes a 4-byte length followed by the payload and
 * keeps the mapping handle in m_objCache, which keeps the named mapping open. Contents opens the
 * mapping by name, reads the length, then maps and deserializes the payload. Remove closes the
 * kept handle, and each Mutex creates its handle in Wait and closes it in Release.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;

using BoardUtilities.Globalization;




namespace BoardUtilities
{
    /// <summary>
    /// Shares serialized objects between processes through named memory-mapped files.
    /// </summary>
    public sealed class Cache : IDisposable
    {
        /// <summary>
        /// The handles of the file mappings created by this instance, keyed by mapping name.
        /// </summary>
        Hashtable m_objCache = new Hashtable();

        /// <summary>
        /// The prefix used for the mapping and mutex names.
        /// </summary>
        string m_strCacheName = "";



        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lcCacheName"></param>
        public Cache( string lcCacheName )
        {
            m_strCacheName = lcCacheName;
        }


        /// <summary>
        /// Serializes the data and stores it in shared memory under the given key.
        /// </summary>
        /// <param name="lcKey"></param>
        /// <param name="lcData"></param>
        public void Assign( string lcKey, object lcData )
        {
            IntPtr pView = IntPtr.Zero;
            MemoryStream dataStream = null;
            Mutex mutex = null;
            int hMapping = 0;

            // Validation and serialization run before the mutex is taken, so a bad key or an
            // unserializable object throws without locking, and the lock is held only for the
            // shared-memory work.
            ValidateKey( lcKey );
            if ( lcData == null )
                throw ( new ArgumentNullException( Localize.Me( "lcData is null." ) ) );

            try
            {
                // Serialize the data...
                dataStream = new MemoryStream();
                new BinaryFormatter().Serialize( dataStream, lcData );
                // Rewinds the stream so the copy loop below reads the payload from its first byte.
                dataStream.Seek( 0, SeekOrigin.Begin );

                mutex = new Mutex( GetMutexHandleName( lcKey ) );
                mutex.Wait();

                string mappingName = GetFileMappingName( lcKey );
                if ( mappingName == null )
                    return;

                // When this instance already holds a mapping for the key, its handle is closed
                // first. Remove opens the same named mutex and waits again; the calling thread
                // already owns it, so that wait returns at once and Remove's release leaves this
                // method's ownership in place.
                if ( m_objCache.ContainsKey( mappingName ) )
                    Remove( lcKey );

                // Make the mapping accessible by all users.
                ApiHelper.SECURITY_DESCRIPTOR sdAccess =
                    new ApiHelper.SECURITY_DESCRIPTOR();
                if ( ApiHelper.InitializeSecurityDescriptor( ref sdAccess, 1 ) == 0 )
                    throw ( new Exception( string.Format( Localize.Me( "InitializeSecurityDescriptor failed: {0}" ),
                        ApiHelper.GetWin32ErrorMessage( Marshal.GetLastWin32Error() ) ) ) );

                IntPtr ptr = new IntPtr(0);
                if ( ApiHelper.SetSecurityDescriptorDacl( ref sdAccess, 1, ptr, 0 ) == 0 )
                    throw ( new Exception( string.Format( Localize.Me( "SetSecurityDescriptorDacl failed: {0}" ),
                        ApiHelper.GetWin32ErrorMessage( Marshal.GetLastWin32Error() ) ) ) );

                ApiHelper.SECURITY_ATTRIBUTES saAccess =
                    new ApiHelper.SECURITY_ATTRIBUTES();
                saAccess.nLength = Marshal.SizeOf( saAccess );
                saAccess.bInheritHandle = 0;
                GCHandle pinned;
                // VarPtr pins the descriptor so its address stays fixed, and the pin is freed
                // right after CreateFileMapping, the only call here that reads it.
                saAccess.lpSecurityDescriptor = ApiHelper.VarPtr( sdAccess, out pinned );

                // Backed by the paging file, read/write access; the first 4 bytes hold the length.
                ptr = new IntPtr(-1);
                // The mapping is 4 bytes larger than the payload: a 300-byte payload gives a
                // 304-byte mapping, with the length at offset 0 and the data at offsets 4 to 303.
                hMapping = ApiHelper.CreateFileMapping( ptr, ref saAccess, 4, 0, (int)( dataStream.Length + 4 ), ref mappingName );
                pinned.Free();
                if ( hMapping == 0 )
                    throw ( new IOException( string.Format( Localize.Me( "CreateFileMapping failed: {0}" ),
                        ApiHelper.GetWin32ErrorMessage( Marshal.GetLastWin32Error() ) ) ) );

                mappingName = GetFileMappingName( lcKey );
                // The handle is stored before the view is mapped, so Remove can still close it if
                // mapping or copying throws. It also stays open after this method returns, which
                // keeps the named mapping available to readers.
                m_objCache[mappingName] = hMapping;

                // Map the view with full access.
                pView = ApiHelper.MapViewOfFile( hMapping, 983071, 0, 0, (int)dataStream.Length + 4 );
                if ( pView == IntPtr.Zero )
                    throw ( new IOException( string.Format( Localize.Me( "MapViewOfFile failed: {0}" ),
                        ApiHelper.GetWin32ErrorMessage( Marshal.GetLastWin32Error() ) ) ) );

                // Writes the payload length as the header that Contents reads first to size its
                // second view.
                Marshal.WriteInt32( pView, 0, (int)dataStream.Length );

                // Copy the data into the view...
                int offset = 4;
                byte[] buffer = new byte[1024];
                int read;
                // Copies in 1024-byte chunks until a read comes back short: 2500 bytes take reads
                // of 1024, 1024 and 452, and 2048 bytes take 1024, 1024 and a final 0 that copies
                // nothing.
                do
                {
                    read = dataStream.Read( buffer, 0, buffer.Length );
                    if ( read > 0 )
                    {
                        ptr = IntPtr.Add( pView, offset );
                        Marshal.Copy( buffer, 0, ptr, read );
                        offset += read;
                    }
                } while ( read == buffer.Length );
            }
            finally
            {
                // Only the view is unmapped here; the mapping handle stays in m_objCache until
                // Remove closes it.
                if ( pView != IntPtr.Zero )
                    ApiHelper.UnmapViewOfFile( pView );

                if ( mutex != null )
                {
                    mutex.Release();
                    mutex.Close();
                }

                if ( dataStream != null )
                    dataStream.Close();
            }
        }


        /// <summary>
        /// Returns the object stored under the given key or null if there is none.
        /// </summary>
        /// <param name="lcKey"></param>
        /// <returns></returns>
        public object Contents( string lcKey )
        {
            ValidateKey( lcKey );
            Mutex mutex = new Mutex( GetMutexHandleName( lcKey ) );
            try
            {
                IntPtr pView = IntPtr.Zero;
                // Holding the same per-key mutex as Assign and Remove keeps the mapping from being
                // replaced or closed between the two opens below.
                mutex.Wait();

                string mappingName = GetFileMappingName( lcKey );
                int hMapping = ApiHelper.OpenFileMapping( 4, 0, ref mappingName );
                // A mapping that cannot be opened means no process currently holds one under this
                // name, and this is reported as null rather than as an error.
                if ( hMapping <= 0 )
                    return null;

                // Read the length of the stored data first...
                int length = 0;
                try
                {
                    pView = ApiHelper.MapViewOfFile( hMapping, 4, 0, 0, 4 );
                    if ( pView == IntPtr.Zero )
                        throw ( new IOException( string.Format( Localize.Me( "MapViewOfFailed failed: {0}" ),
                            ApiHelper.GetWin32ErrorMessage( Marshal.GetLastWin32Error() ) ) ) );

                    length = Marshal.ReadInt32( pView );
                }
                finally
                {
                    ApiHelper.CloseHandle( new IntPtr( hMapping ) );
                    if ( pView != IntPtr.Zero )
                        ApiHelper.UnmapViewOfFile( pView );
                }

                // A stored length of zero is treated as no content.
                if ( length == 0 )
                    return null;

                mappingName = GetFileMappingName( lcKey );
                hMapping = ApiHelper.OpenFileMapping( 4, 0, ref mappingName );
                if ( hMapping <= 0 )
                    throw ( new IOException( string.Format( Localize.Me( "OpenFileMapping failed: {0}" ),
                        ApiHelper.GetWin32ErrorMessage( Marshal.GetLastWin32Error() ) ) ) );

                // ...then read and deserialize the data.
                try
                {
                    pView = ApiHelper.MapViewOfFile( hMapping, 4, 0, 0, length + 4 );
                    if ( pView == IntPtr.Zero )
                        throw ( new IOException( Marshal.GetLastWin32Error().ToString() ) );

                    // The array is one byte longer than the payload, and only length bytes are
                    // copied into it, so the last byte stays zero.
                    byte[] data = new byte[length + 1];
                    Marshal.Copy( IntPtr.Add( pView, 4 ), data, 0, length );

                    MemoryStream dataStream = new MemoryStream( data );
                    dataStream.Seek( 0, SeekOrigin.Begin );
                    // The formatter resolves types through DataTypesBinder, set as its binder.
                    object result = new BinaryFormatter { Binder = new DataTypesBinder() }.Deserialize( dataStream );
                    dataStream.Close();
                    return result;
                }
                finally
                {
                    ApiHelper.CloseHandle( new IntPtr( hMapping ) );
                    if ( pView != IntPtr.Zero )
                        ApiHelper.UnmapViewOfFile( pView );
                }
            }
            finally
            {
                mutex.Release();
                mutex.Close();
            }
        }



        #region IDisposable Members
        /// <summary>
        /// Disposes of this instance.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Dispose, this overload and the finalizer have no body, so mapping handles held in
        /// m_objCache are closed only through Remove.
        /// </summary>
        private void Dispose( bool lcDisposing )
        {
        }

        ~Cache()
        {
        }
        #endregion



        private string GetFileMappingName( string lcKey )
        {
            // The prefix is joined without a separator: for cache "Board" and key "x" the mapping
            // is "Boardmmf_x" and the mutex "Boardmutex_x".
            return m_strCacheName + "mmf_" + lcKey;
        }


        private string GetMutexHandleName( string lcKey )
        {
            // The "mutex_" prefix keeps the mutex name apart from the mapping name of the same
            // key.
            return m_strCacheName + "mutex_" + lcKey;
        }


        /// <summary>
        /// Closes the file mapping this instance created for the given key.
        /// </summary>
        /// <param name="lcKey"></param>
        public void Remove( string lcKey )
        {
            // Remove does not validate the key and closes only handles this instance created in
            // Assign. A key with no entry just takes and releases the mutex.
            Mutex mutex = new Mutex( GetMutexHandleName( lcKey ) );
            try
            {
                mutex.Wait();

                string mappingName = GetFileMappingName( lcKey );
                if ( m_objCache.ContainsKey( mappingName ) )
                {
                    int hMapping = (int)m_objCache[mappingName];
                    ApiHelper.CloseHandle( new IntPtr( hMapping ) );
                    m_objCache.Remove( mappingName );
                }
            }
            finally
            {
                mutex.Release();
                mutex.Close();
            }
        }


        /// <summary>
        /// The null-or-empty check runs on the raw key and the length limit on the trimmed copy,
        /// which stays local. So "   " passes both checks, and a 105-character key with ten
        /// surrounding spaces counts as 95 and is accepted.
        /// </summary>
        private void ValidateKey( string lcKey )
        {
            if ( lcKey == null || lcKey.Length == 0 )
                throw ( new ArgumentNullException( Localize.Me( "lcKey is null or empty." ) ) );

            lcKey = lcKey.Trim();
            if ( lcKey.Length > 100 )
                throw ( new ArgumentException( Localize.Me( "lcKey is too long." ) ) );
        }
    }
}
