/*
 * Server base address as a string, with trailing slashes removed so callers can append "/path".
 */
namespace IXTADOR.IxneLio.Shared
{
	public static class ServerUtil
	{
		public static string ServerEndPoint => Net.ServerClient.Address.ToString ().TrimEnd ('/');
	}
}
