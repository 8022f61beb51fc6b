using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Petogotchi.Tests
{
	/// <summary>The built game server stand-in (stubs/GameServer) run as a child process on a free 127.0.0.1 port; Dispose stops it.</summary>
	public class GameServerFixture : IDisposable
	{
		private readonly Process process;

		/// <summary>The server's address, for NetClient.serverURL.</summary>
		public readonly string Url;

		public GameServerFixture()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Url = "http://127.0.0.1:" + port;
			// The server builds beside this project: same configuration, its own folder.
			string dll = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "Petogotchi.Tests"), Path.Combine("stubs", "GameServer")), "GameServer.dll");
			ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
			info.ArgumentList.Add(dll);
			info.ArgumentList.Add(port.ToString());
			process = Process.Start(info);
			// Its first line says it listens; the request lines after it are read and dropped.
			if (process.StandardOutput.ReadLine() == null)
				throw new InvalidOperationException("The game server did not start: " + dll);
			process.StandardOutput.ReadToEndAsync();
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
			process.Dispose();
		}
	}
}
