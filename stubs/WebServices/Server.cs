// Stand-in for the web services the game's scripts reach, served on 127.0.0.1 as an http_proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace WebServices
{
	public static class Server
	{
		// Given "host/path" of a posted form, returns the reply text; a test can make it answer "error".
		public static Func<string, string> StatsAnswer = where => "ok";

		private static void Main(string[] args)
		{
			Console.WriteLine(Start(int.Parse(args[0])));
			Thread.Sleep(Timeout.Infinite);
		}

		// Listens on 127.0.0.1 only, in the background; port 0 picks a free one. Returns the bound port.
		public static int Start(int port)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Thread accepting = new Thread(() =>
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					ThreadPool.QueueUserWorkItem(state => Handle(client));
				}
			});
			accepting.IsBackground = true;
			accepting.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		// Reads one request (proxy form "GET http://host/path HTTP/1.1", or a plain path with a Host
		// header), answers it with Connection: close and closes.
		private static void Handle(TcpClient client)
		{
			using (client)
			{
				try
				{
					client.ReceiveTimeout = 10000;
					client.SendTimeout = 10000;
					NetworkStream stream = client.GetStream();
					Stream input = new BufferedStream(stream);
					string[] lines = ReadHead(input).Split("\r\n");
					Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					for (int i = 1; i < lines.Length; i++)
					{
						int colon = lines[i].IndexOf(':');
						if (colon > 0)
						{
							headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
						}
					}
					string target = lines[0].Split(' ')[1];
					Uri uri = new Uri(target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ? target : "http://" + headers["Host"] + target);

					string length;
					byte[] body = new byte[headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
					string expect;
					if (body.Length > 0 && headers.TryGetValue("Expect", out expect) && expect.ToLowerInvariant() == "100-continue")
					{
						byte[] proceed = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
						stream.Write(proceed, 0, proceed.Length);
					}
					input.ReadExactly(body, 0, body.Length);

					string where = uri.Host + uri.AbsolutePath;
					int status = 200;
					string type = "text/plain; charset=utf-8";
					string reply;
					if (where == "battle-stats.example/" || where == "research-host.example/experiment/")
					{
						Console.WriteLine(where + " " + Encoding.UTF8.GetString(body).Replace("\r", "").Replace("\n", " "));
						reply = StatsAnswer != null ? StatsAnswer(where) : "ok";
					}
					else if (where == "api.kongregate.com/api/user_info.json")
					{
						type = "application/json";
						reply = UserInfo(QueryValue(uri.Query, "username"));
					}
					else if (uri.Host == "icanhazip.com")
					{
						reply = ((IPEndPoint)client.Client.RemoteEndPoint).Address + "\n";
					}
					else
					{
						status = 404;
						reply = "not found";
					}

					byte[] data = Encoding.UTF8.GetBytes(reply);
					byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + type + "\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(head, 0, head.Length);
					stream.Write(data, 0, data.Length);
					client.Client.Shutdown(SocketShutdown.Send);
				}
				catch (Exception e)
				{
					// A malformed, broken or silent connection is dropped without an answer.
					Console.Error.WriteLine("WebServices: " + e.Message);
				}
			}
		}

		// Reads up to and without the blank line that ends the headers.
		private static string ReadHead(Stream input)
		{
			MemoryStream head = new MemoryStream();
			int matched = 0;
			while (matched < 4)
			{
				int b = input.ReadByte();
				if (b < 0 || head.Length > 65536)
				{
					throw new IOException("connection closed before the end of the headers");
				}
				head.WriteByte((byte)b);
				matched = b == "\r\n\r\n"[matched] ? matched + 1 : (b == '\r' ? 1 : 0);
			}
			return Encoding.Latin1.GetString(head.ToArray(), 0, (int)head.Length - 4);
		}

		private static string QueryValue(string query, string key)
		{
			foreach (string pair in query.TrimStart('?').Split('&'))
			{
				int equals = pair.IndexOf('=');
				if (equals > 0 && WebUtility.UrlDecode(pair.Substring(0, equals)) == key)
				{
					return WebUtility.UrlDecode(pair.Substring(equals + 1));
				}
			}
			return null;
		}

		// The user of that name from users.json (case ignored) with "success": true first, or
		// {"success":false}.
		private static string UserInfo(string name)
		{
			JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip };
			JsonNode users = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json")), null, options);
			foreach (JsonNode user in users.AsArray())
			{
				if (string.Equals((string)user["username"], name, StringComparison.OrdinalIgnoreCase))
				{
					JsonObject reply = new JsonObject { ["success"] = true };
					foreach (KeyValuePair<string, JsonNode> field in user.AsObject())
					{
						reply[field.Key] = field.Value == null ? null : field.Value.DeepClone();
					}
					return reply.ToJsonString();
				}
			}
			return "{\"success\":false}";
		}
	}
}
