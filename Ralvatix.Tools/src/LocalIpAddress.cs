using System;
using System.Net.Sockets;
using System.Net;

namespace Ralvatix.Tools
{
	/// <summary>
	/// Представляет способ получения IP - адреса локального компьютера.
	/// </summary>
	public static class LocalIpAddress
	{
		/// <summary>
		/// Получает IP - адрес локального компьютера.
		/// </summary>
		/// <returns>Строка с IP - адресом локального компьютера.</returns>
		/// <exception cref="System.Net.Sockets.SocketException">Произошла ошибка сети при попытке доступа к сокету.</exception>
		/// <exception cref="System.Security.SecurityException">Вызывающему объекту не разрешен необходимый разрешения на данный вызов.</exception>
		public static String Get()
		{
			// Takes the first IPv4 address in the order DNS returns them. IPv6 addresses are
			// skipped.
			IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
			String addr = String.Empty;
			foreach (IPAddress ip in host.AddressList)
				if (ip.AddressFamily == AddressFamily.InterNetwork)
				{
					addr = ip.ToString();
					break;
				}
			// Returns an empty string when the host has no IPv4 address.
			return addr;
		}
	}
}
