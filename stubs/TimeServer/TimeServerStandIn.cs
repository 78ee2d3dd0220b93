// Stand-in for the time server (unblip.com/cgi-bin/time1.cgi): on 127.0.0.1 at a free port it
// answers every GET with the current Unix time in seconds as plain text.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class TimeServerStandIn
{
    private static readonly object gate = new object();
    private static TcpListener listener;
    private static string address;

    // Starts the server once; returns its base address, e.g. "http://127.0.0.1:41234".
    public static string Start()
    {
        lock (gate)
        {
            if (address == null)
            {
                listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
                new Thread(Serve) { IsBackground = true }.Start();
            }
            return address;
        }
    }

    private static void Serve()
    {
        while (true)
        {
            try
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    Answer(client.GetStream());
                }
            }
            catch (SocketException)
            {
            }
            catch (System.IO.IOException)
            {
            }
        }
    }

    private static void Answer(NetworkStream stream)
    {
        // Read the request up to the blank line that ends its headers.
        StringBuilder request = new StringBuilder();
        byte[] buffer = new byte[1024];
        while (!request.ToString().Contains("\r\n\r\n"))
        {
            int n = stream.Read(buffer, 0, buffer.Length);
            if (n == 0)
            {
                return;
            }
            request.Append(Encoding.ASCII.GetString(buffer, 0, n));
        }
        string body = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        string response = "HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length
            + "\r\nConnection: close\r\n\r\n" + body;
        byte[] bytes = Encoding.ASCII.GetBytes(response);
        stream.Write(bytes, 0, bytes.Length);
    }
}
