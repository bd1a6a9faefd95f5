// The HTTP side of the game server: the server-state answer, the resource list and the resource
// bundles, on http://127.0.0.1:<port>/.
//   /ServerState?...                                            server state (JSON ServerStateModel)
//   /res/Android/ResourseManager/Config/ResourseListInfo.json  resource list (JSON ResourseListInfo)
//   /res/Android/ResourseManager/Config/ResourseState.html     server state for tester builds (text)
//   /res/Android/<Path>                                         a bundle of the list
// The bundles are listed in src/data/ResourceList.txt, one a line:
//   ID<TAB>Kind<TAB>ResourceName[<TAB>Source]
// An ID may start with a folder of the bundle: ScenesDuoqi/ and ScenesDefense/ hold the flag battle's
// and Guard Glory's bundles, downloaded later (delay download).
// Kind is the bundle's main asset type (GameObject, TextAsset, AudioClip, Texture2D). Source is
// the payload: a file of the data folder, or @GameBaseData for the base data written by the
// project's GameBaseDataDao. A bundle without a source is a placeholder of its kind. Bundles are
// in the stand-in bundle format: the line "UnityStubBundle <Kind> <name>\n", then the payload.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace GameServerStandIn
{
    public class ResourceSite
    {
        /// <summary>Major.Minor of the app build the resources are for (GameConfig CurAppVersion).</summary>
        public const string AppVersion = "1.0";

        private const string ResourceListPath = "ResourseManager/Config/ResourseListInfo.json";
        private const string ResourceStatePath = "ResourseManager/Config/ResourseState.html";
        private const string PlatformFolder = "Android";

        private readonly GameServer _server;
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private byte[] _resourceList;
        private string _resourceVersion;
        private HttpListener _listener;
        private Thread _thread;

        public ResourceSite(GameServer server)
        {
            _server = server;
        }

        /// <summary>The resource version: the app's Major.Minor and a build number that grows with the data's last change.</summary>
        public string ResourceVersion
        {
            get { return _resourceVersion; }
        }

        /// <summary>Builds the bundles from the data folder and starts listening; 0 takes a free port.</summary>
        public int Start(int port)
        {
            buildResources();
            if (port == 0)
            {
                port = FreePort.Find();
            }
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _listener.Start();
            _thread = new Thread(serve) { IsBackground = true, Name = "http" };
            _thread.Start();
            return port;
        }

        public void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
        }

        private void buildResources()
        {
            string dataFolder = _server.DataFolder;
            string listFile = Path.Combine(dataFolder, "ResourceList.txt");
            DateTime lastChange = File.GetLastWriteTimeUtc(listFile);
            List<Dictionary<string, object>> items = new List<Dictionary<string, object>>();
            foreach (string rawLine in File.ReadLines(listFile, Encoding.UTF8))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] cells = line.Split('\t');
                string id = cells[0];
                string kind = cells[1];
                string name = cells[2];
                string source = cells.Length > 3 ? cells[3] : string.Empty;
                byte[] payload;
                if (source == "@GameBaseData")
                {
                    payload = BaseDataFile.ToBytes(_server.BaseData);
                    lastChange = max(lastChange, File.GetLastWriteTimeUtc(_server.BaseDataPath));
                }
                else if (source.Length > 0)
                {
                    string sourcePath = Path.Combine(dataFolder, source);
                    payload = File.ReadAllBytes(sourcePath);
                    lastChange = max(lastChange, File.GetLastWriteTimeUtc(sourcePath));
                }
                else
                {
                    payload = new byte[0];
                }
                byte[] header = Encoding.UTF8.GetBytes("UnityStubBundle " + kind + " " + name + "\n");
                byte[] bundle = header.Concat(payload).ToArray();
                // An ID with a folder ("ScenesDefense/x") puts the bundle in that folder.
                string path = "ResourseManager/Bundles/" + id + ".assetbundle";
                _files[path] = bundle;
                items.Add(new Dictionary<string, object>
                {
                    { "ID", id.Substring(id.LastIndexOf('/') + 1) },
                    { "Path", path },
                    { "ResourceName", name },
                    { "Length", bundle.Length },
                    { "MD5", Convert.ToHexString(MD5.HashData(bundle)).ToLowerInvariant() },
                    { "LastWriteTime", "2015-01-01 00:00:00" },
                    { "SubAsset", new string[0] },
                });
            }
            Dictionary<string, object> list = new Dictionary<string, object>
            {
                { "DependenceResourceItemList", new object[0] },
                { "ResourceItemList", items },
            };
            _resourceList = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(list));
            // A newer build number makes a client that has the older resources update.
            int build = (int)((lastChange - new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMinutes);
            _resourceVersion = AppVersion + "." + build.ToString(CultureInfo.InvariantCulture);
        }

        private static DateTime max(DateTime a, DateTime b)
        {
            return a > b ? a : b;
        }

        private void serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was closed.
                    return;
                }
                try
                {
                    answer(context);
                }
                catch (Exception ex)
                {
                    _server.Log("http error: " + ex.Message);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private void answer(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            byte[] body = null;
            string contentType = "application/octet-stream";
            string resPrefix = "res/" + PlatformFolder + "/";
            if (path == "ServerState")
            {
                body = Encoding.UTF8.GetBytes(serverState(context.Request));
                contentType = "application/json; charset=utf-8";
            }
            else if (path == resPrefix + ResourceListPath)
            {
                body = _resourceList;
                contentType = "application/json; charset=utf-8";
            }
            else if (path == resPrefix + ResourceStatePath)
            {
                // A tester build asks here instead, with the game server's address typed in.
                body = Encoding.UTF8.GetBytes("ResourseVersion:" + _resourceVersion + "\nResouseServerState:2\nGameServerState:2\n");
                contentType = "text/html; charset=utf-8";
            }
            else if (path.StartsWith(resPrefix))
            {
                _files.TryGetValue(path.Substring(resPrefix.Length), out body);
            }
            _server.Log("http GET " + context.Request.RawUrl + " -> " + (body == null ? "404" : body.Length + " bytes"));
            if (body == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// Both servers running, the game server at this server's TCP port, the resources here.
        /// The request's platform is echoed as the platform type.
        /// </summary>
        private string serverState(HttpListenerRequest request)
        {
            int plat;
            int.TryParse(request.QueryString["plat"], out plat);
            _server.Platform = plat;
            Dictionary<string, object> state = new Dictionary<string, object>
            {
                { "resourceVersion", _resourceVersion },
                { "resourceServerState", 2 },
                { "resouseAddress", "http://127.0.0.1:" + _server.HttpPort + "/res/" },
                { "resourceNotice", string.Empty },
                { "gameServerState", 2 },
                { "gameNotice", string.Empty },
                { "platType", plat },
                { "gameAddress", "127.0.0.1" },
                { "gamePort", _server.Port },
                { "isPass", 1 },
            };
            return JsonSerializer.Serialize(state);
        }
    }
}
