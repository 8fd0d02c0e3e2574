/*
 * Reads one request frame on a background thread: a four-byte ASCII magic, a 64-bit request ID,
 * two 16-bit values, four length-prefixed UTF-8 strings and a length-prefixed blob, in
 * BinaryReader's little-endian order. The reply is a 32-bit status followed by two strings in the
 * same encoding. WaitForFrame joins the thread, so Received is read once the exchange has finished
 * or the wait has timed out.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

namespace ReqIFExchange.Tests.Network;

/// <summary>
/// Test helper: accepts one connection on 127.0.0.1, reads one request frame and answers with the reply it was given.
/// </summary>
public sealed class FrameServer : IDisposable
{
    public record Frame(ulong RequestId, ushort ClientType, ushort Flags, string Method, string AuthToken,
        string PayloadJson, string FileName, byte[] FileContent);

    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly Thread thread;

    /// <summary>
    /// Port 0 lets the OS pick a free port; this reads the chosen one, which is known once Start
    /// has run.
    /// </summary>
    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;
    public Frame Received { get; private set; }

    public FrameServer(uint status, string payloadJson, string error)
    {
        listener.Start();
        // The thread accepts a single client and then ends; IsBackground keeps a thread still
        // blocked in Accept from holding the test process open.
        thread = new Thread(() =>
        {
            using TcpClient client = listener.AcceptTcpClient();
            NetworkStream stream = client.GetStream();
            var r = new BinaryReader(stream);
            Assert.Equal("PRX1", Encoding.ASCII.GetString(r.ReadBytes(4)));
            Received = new Frame(r.ReadUInt64(), r.ReadUInt16(), r.ReadUInt16(), Str(r), Str(r), Str(r), Str(r), Blob(r));
            var w = new BinaryWriter(stream);
            w.Write(status);
            WriteStr(w, payloadJson);
            WriteStr(w, error);
            w.Flush();
        }) { IsBackground = true };
        thread.Start();
    }

    public Frame WaitForFrame()
    {
        // After 10 seconds the join returns anyway, and Received may still be null.
        thread.Join(TimeSpan.FromSeconds(10));
        return Received;
    }

    static byte[] Blob(BinaryReader r)
    {
        uint length = r.ReadUInt32();
        // A length of uint.MaxValue marks null, so null and an empty value stay distinct on the
        // wire.
        return length == uint.MaxValue ? null : r.ReadBytes((int)length);
    }

    static string Str(BinaryReader r)
    {
        byte[] bytes = Blob(r);
        return bytes == null ? null : Encoding.UTF8.GetString(bytes);
    }

    static void WriteStr(BinaryWriter w, string s)
    {
        byte[] bytes = s == null ? null : Encoding.UTF8.GetBytes(s);
        // Writing follows the same rule: uint.MaxValue for null, otherwise the byte count followed
        // by the bytes.
        w.Write(bytes == null ? uint.MaxValue : (uint)bytes.Length);
        if (bytes != null)
            w.Write(bytes);
    }

    public void Dispose()
    {
        // Stopping the listener also ends an Accept that is still waiting.
        listener.Stop();
    }
}
