/*
 * Keeps one TCP connection to the game server, sends byte packets over it one write at a time and
 * splits received bytes into messages for the message pool. ConnectServer starts an asynchronous
 * connect; OnConnect opens a stream, starts the read loop and then runs the completion callback.
 * Each read lands in a scratch buffer and is appended to the current half of a buffer pair after
 * any carried-over bytes. The data is then parsed, and the halves swap so a partial message left
 * at the end becomes the start of the next pass. CloseSocket clears the send queue, shuts the
 * socket and, unless told otherwise, reports the error to the game controller.
 */
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System;
using UnityEngine;
using System.Text;

public class ClientNet
{
    /// <summary>
    /// 是否正常连接
    /// </summary>
    public bool IsConnect = true;

    /// <summary>
    /// Size of the scratch read buffer and of each half of the parsing pair; one read plus its
    /// carried-over bytes must fit inside it.
    /// </summary>
    private const int BufferSize = 1024 * 100; //100KB
    private BinaryReader _reader;
    int _buffercount = 0;
    Queue _c2sBufferQueue = new Queue();
    private Socket _clientSocket;
    private Stream _clientSocketStream;
    private byte[] _netbuffer = new byte[BufferSize];
    bool _isSendingBusy = false;
    /// <summary>
    /// Count of bytes carried from the last parse to the front of the next buffer; new reads are
    /// copied in after them.
    /// </summary>
    int _refreadpos = 0;

    private byte[] _netBuffer1 = new byte[BufferSize];
    private byte[] _netBuffer2 = new byte[BufferSize];
    /// <summary>
    /// Chooses which buffer of the pair is current. It flips after each parse, so the buffer that
    /// received the carried bytes becomes current.
    /// </summary>
    bool _busefirstbuffer = true;

    private Action _onConnectComplete;

    byte[] getCurrentBuffer()
    {
        return _busefirstbuffer ? _netBuffer1 : _netBuffer2;
    }

    byte[] getNextBuffer()
    {
        return _busefirstbuffer ? _netBuffer2 : _netBuffer1;
    }

    private bool _isClosed = false;

    public bool ConnectServer(string ip, int port,Action onComplete)
    {
        _onConnectComplete = onComplete;
        try
        {
            // An existing connection is closed first, which also calls OnSocketReceiveError since
            // showReLogin is passed as true.
            if (IsConnected())
            {
                System.Threading.Thread.Sleep(10);
                CloseSocket("ConnectServer",true);
            }

            _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _clientSocket.SendBufferSize = 1024 * 20;
            _clientSocket.ReceiveBufferSize = 1024 * 20;
            IPEndPoint serverAddress = new IPEndPoint(IPAddress.Parse(ip), port);
            AsyncCallback onCallback = new AsyncCallback(this.OnConnect);
            // The socket is passed as state, so OnConnect ends the connect on that exact instance;
            // a true return means only that the attempt started.
            _clientSocket.BeginConnect(serverAddress, onCallback, _clientSocket);
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex.Message);
            return false;
        }
    }

    void OnConnect(IAsyncResult ar)
    {
        System.Net.Sockets.Socket socket = (System.Net.Sockets.Socket)ar.AsyncState;
        try
        {
            if (socket.Connected)
            {
                //end connect function
                socket.EndConnect(ar);
                Logger.Log(socket.LocalEndPoint);

                _clientSocketStream = new NetworkStream(socket, false);
                _refreadpos = 0;
                _isClosed = false;
                beginListening();
                IsConnect = true;
            }
            else
            {
                _clientSocket = null;
                IsConnect = false;
                Logger.Log("Unable to connect to remote machine,Connect Failed!");
            }
        }
        catch (Exception ex)
        {
            Logger.LogError(ex.Message);
        }
        finally
        {
            // The callback runs once for success, refusal or exception, and is then cleared, so a
            // later connect needs its own.
            if(_onConnectComplete != null)
            {
                _onConnectComplete();
                _onConnectComplete = null;
            }
        }
    }

    public bool IsConnected()
    {
        if (_clientSocket == null)
        {
            return false;
        }

        return _clientSocket.Connected;
    }

    void beginListening()
    {
        // Check Remote Host
        if (_clientSocket == null || !_clientSocket.Connected)
        {
            // Disconnected
            CloseSocket("SetupRecieveCallback");
            return;
        }
        try
        {
            //每次收包时，先清零下
            for (int i = 0; i < _netbuffer.Length; i++)
            {
                _netbuffer[i] = 0;
            }
            // The read is shortened by the carried-over count, so the copy into the parsing buffer
            // stays within its bounds.
            _clientSocketStream.BeginRead(_netbuffer, 0, _netbuffer.Length - _refreadpos, new AsyncCallback(onRecievedData), null);
        }
        catch (Exception ex)
        {
            Logger.Log("begin read error...");
            Logger.LogError(ex.Message + "setupRecivevCallBack");
        }
    }

    void onRecievedData(IAsyncResult ar)
    {
        // Check Remote Host
        if (_clientSocket == null || !_clientSocket.Connected)
        {
            // Disconnected
            CloseSocket("OnRecievedData");
            return;
        }
        try
        {
            int nReadSize = _clientSocketStream.EndRead(ar);
            if (nReadSize > 0)
            {
                var bytes = getCurrentBuffer();
                var nextBytes = getNextBuffer();
                // Clears the other buffer before parsing, since analyzMessage may write leftover
                // bytes into its front.
                for (int i = 0; i < nextBytes.Length; i++) { nextBytes[i] = 0; }

                for (int i = 0; i < nReadSize; i++)
                {
                    bytes[i + _refreadpos] = _netbuffer[i];
                }

                // Total valid bytes are the carried-over count plus the new count; for example, 3
                // carried and 100 read give 103.
                var length = _refreadpos + nReadSize;
                for (int i = _refreadpos + nReadSize; i < _netBuffer1.Length - _refreadpos; i++)
                {
                    bytes[i] = (byte)0;
                }
                _refreadpos = 0;
                analyzBuffer(bytes, length);
                // Flips after parsing, so leftovers written to the former next buffer are current
                // for the next read.
                _busefirstbuffer = !_busefirstbuffer;
                beginListening();//继续增加数据接受请求
            }
            else
            {
                // A zero-byte read means the remote side closed the stream.
                CloseSocket("Receive");//网络异常时关闭网络连接
                Logger.LogError("recive failed!");
            }
        }
        catch (Exception ex)
        {
            Logger.LogError("error______________OnRecievedData");
            Logger.LogError(ex.Message + "   OnRecievedData");
            Logger.LogError(StackTraceUtility.ExtractStringFromException(ex) + "   OnRecievedData");
            if (!_isClosed)
            {
                GameSystem.Instance.GameBaseController.OnSocketReceiveError(ex);
            }
        }
    }

    /// <summary>
    /// 关闭Socket
    /// </summary>
    public void CloseSocket(string msg,bool showReLogin = true)
    {
        Logger.Log("CloseSocket:" + StackTraceUtility.ExtractStackTrace());
        // Set before shutdown, so a receive callback that then throws on the closed stream skips
        // OnSocketReceiveError.
        _isClosed = true;
        Logger.Log("onclosed " + msg);
        // Uses the same lock as the send path, so a running onSendComplete cannot dequeue while
        // the queue and flag are reset.
        lock (this)
        {
            _isSendingBusy = false;
            _c2sBufferQueue.Clear();
        }
        IsConnect = false;
        if (_clientSocket != null && _clientSocket.Connected)
        {
            try
            {
                _clientSocket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
            try
            {
                _clientSocket.Close();
                _clientSocket = null;
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
            }
        }

        if(showReLogin)
        {
            GameSystem.Instance.GameBaseController.OnSocketReceiveError(new Exception(msg));
        }
    }

    /// <summary>
    /// 使用异步方式发送数据
    /// </summary>
    public int C2S(byte[] buff)
    {
        if (!IsConnected())
        {
            Logger.Log("Must be connected to Send a message");
            CloseSocket("send");
            return -1;
        }
        lock (this)
        {
            try
            {
                // Only one BeginWrite is outstanding at a time; later packets wait in the queue,
                // and onSendComplete sends them in order.
                if (_isSendingBusy)
                {
                    _c2sBufferQueue.Enqueue(buff);
                }
                else
                {
                    _isSendingBusy = true;
                    try
                    {
                        _clientSocketStream.BeginWrite(buff, 0, buff.Length, new AsyncCallback(onSendComplete), null);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(StackTraceUtility.ExtractStringFromException(ex));
                        CloseSocket("send");
                    }
                }
            }
            catch (Exception)
            {
                // A return of -1 means not connected or the queuing step threw; 0 otherwise, which
                // does not confirm delivery.
                return -1;
            }
        }
        return 0;
    }

    void onSendComplete(IAsyncResult ar)
    {
        lock (this)
        {
            try
            {
                _clientSocketStream.EndWrite(ar);

                if (_c2sBufferQueue.Count > 0)
                {
                    // Chains the next queued packet from the completion callback; the busy flag
                    // drops only when the queue is empty.
                    var data = (byte[])_c2sBufferQueue.Dequeue();
                    _clientSocketStream.BeginWrite(data, 0, data.Length, new AsyncCallback(onSendComplete), null);
                }
                else
                {
                    _isSendingBusy = false;
                }
            }
            catch (Exception)
            {
                CloseSocket("onSend");
            }
        }
    }

    /// <summary>
    /// 解析数据
    /// </summary>
    private void analyzBuffer(byte[] stream, int nEnd)
    {
        _buffercount = nEnd;
        MemoryStream ms = new MemoryStream(stream);
        _reader = new BinaryReader(ms, Encoding.UTF8);
        analyzMessage();
    }

    void analyzMessage()
    {
        // Each message is a 5-byte header, made of a tag byte, a big-endian length that counts the
        // header and a big-endian id, followed by length minus 5 body bytes.
        while (_reader.BaseStream.Position < _buffercount)
        {
            long elsenum = _buffercount - _reader.BaseStream.Position;
            // Fewer than 5 bytes left cannot hold a header, so they are copied to the front of the
            // next buffer and parsing waits for more data.
            if (elsenum < 5)
            {
                var curbuffer = getCurrentBuffer();
                var nextbuffer = getNextBuffer();

                for (int i = 0; i < elsenum; i++)
                    nextbuffer[i] = curbuffer[_reader.BaseStream.Position + i];

                _refreadpos = (int)elsenum;
                return;
            }

            byte msgTag = readByte();
            ushort msgLength = readShort();
            if (msgLength < 5)
            {
                Logger.LogError("invalid message length: " + msgLength);
                _refreadpos = 0;
                CloseSocket("analyzMessage", false);
                return;
            }
            msgLength = (ushort)(msgLength - 5);
            ushort msgid = readShort();

            if (msgid != 901 && msgid != 610)
            {
                Logger.Log("Rec Socket MSG ID:[" + msgid + "] Length: " + msgLength);
            }

            elsenum = _buffercount - _reader.BaseStream.Position;

            // When the body is incomplete, the header and partial body move together, starting 5
            // bytes before the current position; for example, a length field of 25 with 12 body
            // bytes present carries 17 bytes.
            if (elsenum < msgLength)
            {
                var curbuffer = getCurrentBuffer();
                var nextbuffer = getNextBuffer();

                for (int i = 0; i < elsenum + 5; i++)
                    nextbuffer[i] = curbuffer[_reader.BaseStream.Position + i - 5];

                _refreadpos = (int)elsenum + 5;
                return;
            }

            byte[] messagecontent = _reader.ReadBytes((int)msgLength);
            GameSystem.Instance.NetworkProxy.NetMessagePool.OnReceiveMessage(msgid, messagecontent);
        }
    }

    /// <summary>
    /// Reverses the 8 bytes before BitConverter, so on a little-endian machine the value is read
    /// big-endian.
    /// </summary>
    long ReadLong()
    {
        long ret = 0;
        byte[] longByteArray = _reader.ReadBytes(8);
        byte[] byteArrayTmp = new byte[8];
        byteArrayTmp[0] = longByteArray[7];
        byteArrayTmp[1] = longByteArray[6];
        byteArrayTmp[2] = longByteArray[5];
        byteArrayTmp[3] = longByteArray[4];
        byteArrayTmp[4] = longByteArray[3];
        byteArrayTmp[5] = longByteArray[2];
        byteArrayTmp[6] = longByteArray[1];
        byteArrayTmp[7] = longByteArray[0];
        ret = BitConverter.ToInt64(byteArrayTmp, 0);
        return ret;
    }

    ushort readShort()
    {
        ushort ret = 0;
        byte[] shortByteArray = _reader.ReadBytes(2);
        byte[] byteArrayTmp = new byte[2];
        // Same byte swap as ReadLong; bytes 0x01 0x02 yield 258 on a little-endian machine.
        byteArrayTmp[0] = shortByteArray[1];
        byteArrayTmp[1] = shortByteArray[0];
        ret = BitConverter.ToUInt16(byteArrayTmp, 0);
        return ret;
    }

    byte readByte()
    {
        return _reader.ReadByte();
    }
}
