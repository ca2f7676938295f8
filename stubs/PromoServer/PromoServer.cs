// Stand-in for the cross-promotion host: serves the files of its own folder over HTTP on 127.0.0.1, whatever host a request names.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class PromoServer
{
    /// <summary>Serves on the port given as the argument until stopped.</summary>
    public static void Main(string[] args)
    {
        var listener = Start(int.Parse(args[0]));
        Console.WriteLine("Promo server listening on " + listener.LocalEndpoint);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts listening on 127.0.0.1 at the port (0 for a free one) and answers in the background.</summary>
    public static TcpListener Start(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                var client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        });
        return listener;
    }

    /// <summary>Answers one GET, whose target may be a path or, through a proxy, a whole address.</summary>
    static void Serve(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            var target = reader.ReadLine().Split(' ')[1];
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            var path = Uri.TryCreate(target, UriKind.Absolute, out var uri) ? uri.AbsolutePath : target;
            var file = Path.Combine(AppContext.BaseDirectory, Uri.UnescapeDataString(path).TrimStart('/'));
            var found = File.Exists(file);
            var body = found ? File.ReadAllBytes(file) : new byte[0];
            Console.WriteLine("{0} {1}", found ? 200 : 404, target);
            var head = string.Format("HTTP/1.1 {0}\r\nContent-Length: {1}\r\nConnection: close\r\n\r\n", found ? "200 OK" : "404 Not Found", body.Length);
            stream.Write(Encoding.ASCII.GetBytes(head));
            stream.Write(body);
        }
    }
}
