/*
 * Deep-copies objects by serializing them to memory and reading them back, via XAML,
 * BinaryFormatter, XmlSerializer or NetDataContractSerializer. Clone picks binary or XML according
 * to PermissionChecker.IsFullTrust. The copy is a freshly built object graph rather than the
 * input.
 */
using System.Windows;
using System.Windows.Markup;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

namespace BoardUtilities
{
  public class Cloner
  {
    /// <summary>
    /// Round-trips through XamlWriter and XamlReader, so only the state that XAML serialization
    /// writes survives. A null input returns null.
    /// </summary>
    public static T XamlClone<T>( T o ) where T : class
    {
      if ( o == null )
        return null;

      string serializedData = XamlWriter.Save( o );

      T result = ( T ) XamlReader.Load( new XmlTextReader( new StringReader( serializedData ) ) );
      return result;
    }

     /// <summary>
     /// Clone serialized objects
     /// </summary>
     /// <typeparam name="T"></typeparam>
     /// <param name="obj"></param>
     /// <returns></returns>
    public static T Clone<T>( T o )
    {
        if (o == null)
            return default(T);

        // If the applicaiton is not trusted, BinaryFormatter will not work due to use of Reflection,
        // Use XmlSerializer instead - however Properties and Fields need to be Public
        if ( PermissionChecker.IsFullTrust )
            return ( T )BinaryClone( o );
        else
            return XmlClone<T>( o );
    }

    /// <summary>
    /// Needs the object graph to be marked serializable. On SerializationException the stream is
    /// closed before the exception is rethrown.
    /// </summary>
    private static object BinaryClone( object o )
    {
      MemoryStream stream = new MemoryStream();
      BinaryFormatter formatter = new BinaryFormatter();

      try
      {
      formatter.Serialize( stream, o );

      // Rewind stream    
      stream.Flush();
      stream.Position = 0;

      // Deserialize clone
      object result = formatter.Deserialize( stream );
      stream.Close();

      return result;
      }
      catch ( SerializationException )
      {
          stream.Close();

          throw;
      }
    }


    /// <summary>
    /// Uses the runtime type, so a derived object passed as its base type is rebuilt as the derived
    /// type. o must not be null, since GetType would throw; Clone checks this first.
    /// </summary>
    public static T XmlClone<T>( T o )
    {
        using ( MemoryStream stream = new MemoryStream() )
        {
            XmlSerializer serializer = new XmlSerializer( o.GetType() );
            serializer.Serialize( stream, o );
            // Rewind stream
            stream.Flush();
            stream.Position = 0;

            // Deserialize clone
            object result = serializer.Deserialize( stream );

            return ( T ) result;
        }
    }

    /// <summary>
    /// NetDataContractSerializer records CLR type information in the stream, so the copy comes back
    /// as the same concrete type. A null input returns default(T).
    /// </summary>
    public static T DCSClone<T>( T o )
    {
        if ( o == null )
            return default( T );

        MemoryStream stream = new MemoryStream();
        System.Runtime.Serialization.NetDataContractSerializer netSerializer = new System.Runtime.Serialization.NetDataContractSerializer();

        try
        {
            netSerializer.Serialize( stream, o );

            // Rewind stream    
            stream.Flush();
            stream.Position = 0;

            // Deserialize clone
            object result = netSerializer.Deserialize( stream );
            stream.Close();

            return ( T ) result;
        }
        catch ( SerializationException )
        {
            stream.Close();

            throw;
        }
    }

  }
}
