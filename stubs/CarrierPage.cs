// Stand-in for the carrier's header-lookup page (in.billing-lookup.example/listparams) and for the internet:
// a small HTTP server on this machine that the runs reach through the http_proxy setting. The lookup page
// answers with header lines carrying the number the server was started with (none: a page without one);
// anything else gets 200. A stopped server is "no internet".
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public sealed class CarrierPage : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly string number;

    public CarrierPage(string number)
    {
        this.number = number;
        listener.Start();
        Task.Run(Serve);
    }

    public string ProxyAddress { get { return "http://localhost:" + ((IPEndPoint)listener.LocalEndpoint).Port; } }

    async Task Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = await listener.AcceptTcpClientAsync(); }
            catch (Exception) { return; }
            _ = Task.Run(() => Answer(client));
        }
    }

    void Answer(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine() ?? string.Empty;
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }

            string body = "OK";
            if (requestLine.Contains("in.billing-lookup.example/listparams"))
            {
                body = "Header >> Host >> Value: in.billing-lookup.example\n" +
                       (string.IsNullOrEmpty(number) ? string.Empty : "Header >> msisdn >> Value: " + number + "\n") +
                       "Header >> user-agent >> Value: UnityPlayer\n";
            }
            byte[] bytes = Encoding.ASCII.GetBytes(body);
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public void Dispose()
    {
        listener.Stop();
    }
}
