using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Petogotchi.Tests
{
	public class ServicesTests
	{
		public ServicesTests()
		{
			Engine.Reset();
		}

		[Fact]
		public void PostCallsBackFromAFrameOnceTheAnswerIsIn()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			using (HttpListener server = new HttpListener())
			{
				server.Prefixes.Add(url);
				server.Start();
				RequestManager http = new GameObject("NetClient").AddComponent<RequestManager>();
				WWWForm form = new WWWForm();
				form.AddField("userId", "pet");
				string answer = null;
				http.doPost(url + "register", form, (WWW www) => answer = www.text);

				HttpListenerContext context = server.GetContext();
				Assert.Equal("userId=pet", new StreamReader(context.Request.InputStream).ReadToEnd());
				context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("{\"result\":\"ok\"}"));
				context.Response.Close();
				Thread.Sleep(100);
				Assert.Null(answer);
				for (int i = 0; i < 100 && answer == null; i++)
				{
					Thread.Sleep(20);
					Engine.Frame();
				}
				Assert.Equal("{\"result\":\"ok\"}", answer);
			}
		}
	}
}
