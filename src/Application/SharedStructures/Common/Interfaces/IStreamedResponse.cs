/*
 * Declares a contract whose single operation, CopyStream, copies a stream.
 */
namespace BoardSharedStructures
{
    public interface IStreamedResponse
    {

        void CopyStream();
    }

}
