// Stand-in for the game's IAP server, where IAPHelper posts: an HttpListener on 127.0.0.1. Bodies and
// answers are DES-encrypted with the same key and mode as IAPHelper (the protocol's encoding). Header
// cmd "1" asks whether the package may buy, cmd "2" commits a purchase; both answer the server's own
// AllowIAP setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace StandIns
{
	public class IAPServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public int AllowIAP = 1;
		public readonly List<string> Purchases = new List<string>();
		public int Port { get; }

		/// <summary>Port 0 takes any free one.</summary>
		public IAPServer(int port = 0)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			listener.BeginGetContext(OnRequest, null);
		}

		/// <summary>What IAPHelper's host setting takes.</summary>
		public string Host { get { return "127.0.0.1:" + Port + "/client"; } }

		void OnRequest(IAsyncResult result)
		{
			HttpListenerContext context;
			try { context = listener.EndGetContext(result); listener.BeginGetContext(OnRequest, null); }
			catch (Exception) { return; }
			byte[] answer = Des(false, Encoding.UTF8.GetBytes(Answer(context.Request)));
			context.Response.OutputStream.Write(answer, 0, answer.Length);
			context.Response.Close();
		}

		string Answer(HttpListenerRequest request)
		{
			JsonNode body;
			try
			{
				MemoryStream memory = new MemoryStream();
				request.InputStream.CopyTo(memory);
				body = JsonNode.Parse(Encoding.UTF8.GetString(Des(true, memory.ToArray())));
			}
			catch (Exception e) { return Error(1, "Unreadable request: " + e.Message); }
			string cmd = request.Headers["cmd"];
			if (cmd == "2")
				lock (Purchases) Purchases.Add((string)body["pid"]);
			else if (cmd != "1")
				return Error(2, "Unknown cmd: " + cmd);
			return new JsonObject { ["errorCode"] = 0, ["data"] = new JsonObject { ["allowIAP"] = AllowIAP } }.ToJsonString();
		}

		static string Error(int code, string message)
		{
			return new JsonObject { ["errorCode"] = code, ["errorMsg"] = message }.ToJsonString();
		}

		static byte[] Des(bool decrypt, byte[] data)
		{
			using (DES des = DES.Create())
			{
				des.Mode = CipherMode.ECB;
				des.Padding = PaddingMode.PKCS7;
				des.Key = Encoding.UTF8.GetBytes("CHANGEME");
				ICryptoTransform transform = decrypt ? des.CreateDecryptor() : des.CreateEncryptor();
				return transform.TransformFinalBlock(data, 0, data.Length);
			}
		}

		public void Dispose() { listener.Close(); }
	}
}
