/*
 * A stand-in host for the registration web service: a console program that creates an ASP.NET
 * application domain over the folder above its own (the folder holding Service.asmx) and feeds
 * it the requests an HttpListener receives on 127.0.0.1. Arguments: port (default 8731) and
 * data folder (default the folder "data" beside bin). Requests are served one at a time.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace WebServiceStub
{
	/// <summary>
	/// Lives in the ASP.NET application domain and runs the listener loop there.
	/// </summary>
	public class ServiceHost : MarshalByRefObject
	{
		/// <summary>
		/// AppDomain data name under which the service finds its data folder.
		/// </summary>
		public const string DATA_DIRECTORY_KEY = "TelvotraDataDirectory";

		private const int DEFAULT_PORT = 8731;

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : DEFAULT_PORT;
			string binDirectory = Path.GetDirectoryName(Path.GetFullPath(typeof(ServiceHost).Assembly.Location));
			string rootDirectory = Path.GetDirectoryName(binDirectory);
			string dataDirectory = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(rootDirectory, "data"));

			ServiceHost host = (ServiceHost)ApplicationHost.CreateApplicationHost(typeof(ServiceHost), "/", rootDirectory);
			host.Run(port, dataDirectory);
		}

		/// <summary>
		/// Keeps the host object alive for the life of the process.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// Serves requests until the process is ended.
		/// </summary>
		public void Run(int port, string dataDirectory)
		{
			AppDomain.CurrentDomain.SetData(DATA_DIRECTORY_KEY, dataDirectory);

			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
			listener.Start();
			Console.WriteLine("Listening on http://127.0.0.1:{0}/Service.asmx, data in {1}", port, dataDirectory);

			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				try
				{
					ListenerWorkerRequest workerRequest = new ListenerWorkerRequest(context);
					HttpRuntime.ProcessRequest(workerRequest);
					workerRequest.WaitForEnd();
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					try
					{
						context.Response.StatusCode = 500;
						context.Response.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}
	}

	/// <summary>
	/// Passes one HttpListener request to ASP.NET and collects its answer; the body is buffered
	/// and sent with its length when ASP.NET ends the request.
	/// </summary>
	public class ListenerWorkerRequest : SimpleWorkerRequest
	{
		private HttpListenerContext context;
		private byte[] requestBody;
		private MemoryStream responseBody = new MemoryStream();
		private ManualResetEvent ended = new ManualResetEvent(false);

		public ListenerWorkerRequest(HttpListenerContext context)
			: base(context.Request.Url.AbsolutePath.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), TextWriter.Null)
		{
			this.context = context;
			using (MemoryStream body = new MemoryStream())
			{
				context.Request.InputStream.CopyTo(body);
				requestBody = body.ToArray();
			}
		}

		/// <summary>
		/// Blocks until EndOfRequest has sent the answer.
		/// </summary>
		public void WaitForEnd()
		{
			ended.WaitOne();
		}

		#region Request

		public override string GetHttpVerbName()
		{
			return context.Request.HttpMethod;
		}

		public override string GetRawUrl()
		{
			return context.Request.RawUrl;
		}

		public override string GetRemoteAddress()
		{
			return context.Request.RemoteEndPoint.Address.ToString();
		}

		public override int GetRemotePort()
		{
			return context.Request.RemoteEndPoint.Port;
		}

		public override string GetLocalAddress()
		{
			return context.Request.LocalEndPoint.Address.ToString();
		}

		public override int GetLocalPort()
		{
			return context.Request.LocalEndPoint.Port;
		}

		public override string GetServerName()
		{
			return context.Request.Url.Host;
		}

		public override string GetKnownRequestHeader(int index)
		{
			return context.Request.Headers[GetKnownRequestHeaderName(index)];
		}

		public override string GetUnknownRequestHeader(string name)
		{
			return context.Request.Headers[name];
		}

		public override string[][] GetUnknownRequestHeaders()
		{
			System.Collections.ArrayList headers = new System.Collections.ArrayList();
			for (int i = 0; i < context.Request.Headers.Count; i++)
			{
				string name = context.Request.Headers.GetKey(i);
				if (GetKnownRequestHeaderIndex(name) < 0)
					headers.Add(new string[] { name, context.Request.Headers.Get(i) });
			}
			return (string[][])headers.ToArray(typeof(string[]));
		}

		public override byte[] GetPreloadedEntityBody()
		{
			return requestBody;
		}

		public override bool IsEntireEntityBodyIsPreloaded()
		{
			return true;
		}

		public override int ReadEntityBody(byte[] buffer, int size)
		{
			return 0;
		}

		#endregion

		#region Response

		public override void SendStatus(int statusCode, string statusDescription)
		{
			context.Response.StatusCode = statusCode;
			context.Response.StatusDescription = statusDescription;
		}

		public override void SendKnownResponseHeader(int index, string value)
		{
			if (index == HeaderContentLength)
				return;
			if (index == HeaderContentType)
				context.Response.ContentType = value;
			else
				context.Response.AddHeader(GetKnownResponseHeaderName(index), value);
		}

		public override void SendUnknownResponseHeader(string name, string value)
		{
			context.Response.AddHeader(name, value);
		}

		public override void SendResponseFromMemory(byte[] data, int length)
		{
			responseBody.Write(data, 0, length);
		}

		public override void SendResponseFromFile(string filename, long offset, long length)
		{
			using (FileStream file = File.OpenRead(filename))
			{
				SendResponseFromStream(file, offset, length);
			}
		}

		public override void SendResponseFromFile(IntPtr handle, long offset, long length)
		{
			using (FileStream file = new FileStream(new Microsoft.Win32.SafeHandles.SafeFileHandle(handle, false), FileAccess.Read))
			{
				SendResponseFromStream(file, offset, length);
			}
		}

		private void SendResponseFromStream(Stream stream, long offset, long length)
		{
			if (length < 0)
				length = stream.Length - offset;
			stream.Seek(offset, SeekOrigin.Begin);
			byte[] buffer = new byte[length];
			int read = stream.Read(buffer, 0, buffer.Length);
			responseBody.Write(buffer, 0, read);
		}

		public override void FlushResponse(bool finalFlush)
		{
		}

		public override void EndOfRequest()
		{
			try
			{
				context.Response.ContentLength64 = responseBody.Length;
				responseBody.WriteTo(context.Response.OutputStream);
				context.Response.Close();
			}
			finally
			{
				ended.Set();
			}
		}

		#endregion
	}
}
