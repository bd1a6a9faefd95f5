using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The client's receive side: frames reach NetMessagePool whole, however TCP cuts them.
/// </summary>
public class ClientNetTests
{
    private static byte[] newMailFrame(long userID, bool haveNewMail)
    {
        List<byte> frame = new List<byte> { 0, 0, 14, (byte)(706 >> 8), (byte)(706 & 0xFF) };
        for (int shift = 56; shift >= 0; shift -= 8)
        {
            frame.Add((byte)(userID >> shift));
        }
        frame.Add(haveNewMail ? (byte)1 : (byte)0);
        return frame.ToArray();
    }

    [Fact]
    public void FrameSplitOverReadsArrivesWhole()
    {
        // The game's base object is there to hear of the connection closing at the end.
        new GameObject("GameBaseManager").AddComponent<GameBaseController>();
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        NetworkProxy proxy = GameSystem.Instance.NetworkProxy;
        proxy.NetMessagePool.S2CMessageQueue.Clear();
        ManualResetEventSlim connected = new ManualResetEventSlim();
        proxy.ConnectServer("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, connected.Set);
        using (TcpClient server = listener.AcceptTcpClient())
        {
            Assert.True(connected.Wait(5000));
            NetworkStream stream = server.GetStream();
            byte[] first = newMailFrame(7, true);
            byte[] second = newMailFrame(7, false);
            // Three bytes of the header, then the rest of the frame together with a whole second one.
            stream.Write(first, 0, 3);
            stream.Flush();
            Thread.Sleep(200);
            stream.Write(first.Skip(3).Concat(second).ToArray());
            stream.Flush();

            for (int i = 0; i < 50 && proxy.NetMessagePool.S2CMessageQueue.Count < 2; i++)
            {
                Thread.Sleep(100);
            }
            proxy.CloseServer();
        }
        listener.Stop();

        ScNewMailRemaind[] messages = proxy.NetMessagePool.S2CMessageQueue.Cast<ScNewMailRemaind>().ToArray();
        Assert.Equal(new[] { true, false }, messages.Select(m => m.HaveNewMail));
        Assert.All(messages, m => Assert.Equal(7L, m.UserID));
    }
}
