// Stand-in for the web asset host that the scripts' URLs name, which can't be had here: a small HTTP
// server on this machine serving the files of one folder by the request's file name. It answers the
// absolute-form requests that a proxy receives, so HttpClient.DefaultProxy pointed at it serves those URLs.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public class AssetHost
{
	public string folder;

	public readonly Uri address;

	private readonly HttpListener listener = new HttpListener();

	public AssetHost()
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		var port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// Only a wildcard host takes requests for any host name, as a proxy must.
		listener.Prefixes.Add($"http://*:{port}/");
		listener.Start();
		address = new Uri($"http://127.0.0.1:{port}/");
		Task.Run(Serve);
	}

	private async Task Serve()
	{
		while (true)
		{
			var context = await listener.GetContextAsync();
			var path = Path.Combine(folder, Path.GetFileName(context.Request.Url.LocalPath));
			if (File.Exists(path))
				await context.Response.OutputStream.WriteAsync(File.ReadAllBytes(path));
			else
				context.Response.StatusCode = 404;
			context.Response.Close();
		}
	}
}
