/*
 * Holds the named-pipe address of the single-instance service.
 */
namespace BoardSharedStructures
{
    public static class SingleInstanceServiceAddress
    {
        public static string EndpointAddress = "net.pipe://localhost/boardserver/SingleInstanceService";
    }
}
