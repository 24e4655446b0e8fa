// Stand-in for the cross-ads server (crossads.example), not its code: on 127.0.0.1 it answers any host,
// as a client's http_proxy, with the ad JSON (AdData's fields, crossads/ad.json or a file given)
// and blank placeholder PNGs from crossads/.
// Start: dotnet run --project stubs -- PORT [AD_JSON_FILE]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class CrossAdsServer
{
    public static void Main(string[] args)
    {
        TcpListener listener = Start(int.Parse(args[0]), args.Length > 1 ? File.ReadAllText(args[1]) : null);
        Console.WriteLine("cross-ads stand-in on http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        Thread.Sleep(Timeout.Infinite);
    }

    public static TcpListener Start(int port, string adJson = null)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        byte[] ad = adJson == null ? resource("ad.json") : Encoding.UTF8.GetBytes(adJson);
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    using TcpClient client = listener.AcceptTcpClient();
                    answer(client.GetStream(), ad);
                }
            }
            catch (SocketException) { }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void answer(NetworkStream stream, byte[] ad)
    {
        var reader = new StreamReader(stream);
        string path = reader.ReadLine().Split(' ')[1].Split('?')[0];
        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
        string name = path.Substring(path.LastIndexOf('/') + 1);
        byte[] body = name.EndsWith(".png") ? resource(name) : ad;
        string head = body == null ? "404 Not Found" : "200 OK";
        body ??= new byte[0];
        stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 {head}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
        stream.Write(body);
    }

    static byte[] resource(string name)
    {
        using Stream s = typeof(CrossAdsServer).Assembly.GetManifestResourceStream(name);
        if (s == null) return null;
        var bytes = new MemoryStream();
        s.CopyTo(bytes);
        return bytes.ToArray();
    }
}
