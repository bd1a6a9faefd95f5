// One client connection: reads request frames, runs their handlers and sends the replies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace GameServerStandIn
{
    /// <summary>A request handler: the session of the client and the request body.</summary>
    public delegate void MessageHandler(ClientSession session, RequestReader request);

    /// <summary>The handlers by request id (the FID Cs* constants).</summary>
    public class MessageTable
    {
        private readonly Dictionary<ushort, MessageHandler> _handlers = new Dictionary<ushort, MessageHandler>();

        public void Add(ushort requestID, MessageHandler handler)
        {
            _handlers.Add(requestID, handler);
        }

        public MessageHandler Find(ushort requestID)
        {
            MessageHandler handler;
            _handlers.TryGetValue(requestID, out handler);
            return handler;
        }
    }

    public class ClientSession
    {
        private readonly GameServer _server;
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly object _sendLock = new object();
        private Thread _thread;

        public ClientSession(GameServer server, TcpClient client)
        {
            _server = server;
            _client = client;
            _client.NoDelay = true;
            _stream = client.GetStream();
        }

        public GameServer Server
        {
            get { return _server; }
        }

        /// <summary>The logged-in account, null before login.</summary>
        public Account Account { get; set; }

        /// <summary>The UserID every reply body starts with (0 before login).</summary>
        public long UserID
        {
            get { return Account == null ? 0 : Account.Uid; }
        }

        public void Start()
        {
            _thread = new Thread(run) { IsBackground = true, Name = "session" };
            _thread.Start();
        }

        public void Close()
        {
            _client.Close();
        }

        /// <summary>A reply body writer that starts with this client's UserID.</summary>
        public ReplyWriter Reply()
        {
            return new ReplyWriter(UserID);
        }

        public void Send(ushort messageID, ReplyWriter body)
        {
            byte[] frame = Frames.Build(messageID, body.ToArray());
            lock (_sendLock)
            {
                _stream.Write(frame, 0, frame.Length);
            }
            if (messageID != FID.ScHeart)
            {
                _server.Log("send " + messageID + " (" + (frame.Length - Frames.HeaderLength) + " bytes) to " + UserID);
            }
        }

        private void run()
        {
            _server.Log("client connected from " + _client.Client.RemoteEndPoint);
            try
            {
                ushort requestID;
                byte[] body;
                while (Frames.Read(_stream, out requestID, out body))
                {
                    handle(requestID, body);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is SocketException || ex is ObjectDisposedException || ex is InvalidDataException)
            {
                _server.Log("connection error: " + ex.Message);
            }
            finally
            {
                _client.Close();
                _server.RemoveSession(this);
                MailFriendMessages.SendLogoutPushes(this);
                if (Account != null && !_server.IsOnline(Account))
                {
                    // A player whose game is gone leaves its battle and room, so its next battles can start.
                    try
                    {
                        BattleEndMessages.LeaveBattle(_server, UserID);
                        RoomMessages.LeaveRoom(_server, Account);
                    }
                    catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
                    {
                        _server.Log("battle and room not left: " + ex.Message);
                    }
                }
                _server.Log("client " + UserID + " disconnected");
            }
        }

        private void handle(ushort requestID, byte[] body)
        {
            MessageHandler handler = _server.Messages.Find(requestID);
            if (requestID != FID.CsHeart)
            {
                _server.Log("recv " + requestID + " (" + body.Length + " bytes) from " + UserID + (handler == null ? ": not handled" : string.Empty));
            }
            if (handler == null)
            {
                return;
            }
            try
            {
                // One account's state is changed by one request at a time.
                object accountLock = (object)Account ?? this;
                lock (accountLock)
                {
                    handler(this, new RequestReader(body));
                }
            }
            catch (EndOfStreamException ex)
            {
                _server.Log("request " + requestID + " unreadable: " + ex.Message);
            }
        }
    }
}
