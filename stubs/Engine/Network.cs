// Stand-in for the Unity engine's legacy networking (Network, NetworkView.RPC, MasterServer, HostData):
// copies of the game on this machine join over TCP. Network messages (OnServerInitialized,
// OnPlayerConnected, ...) go to every active behaviour. Sockets are read on
// background threads; what they bring is handed out on the main thread as a frame starts.
// Settings: NETWORK_ADDRESS, the address a server listens on and registers (default 127.0.0.1);
// MASTERSERVER_DIR, the host list (default <temp>/masterserver): a <pid>_<port>.json per host holding
// HostData's fields (gameType, gameName, comment, ip, port, playerLimit, connectedPlayers, ...) and pid.
// Wire format: UTF-8, one JSON object per line, both ways; a client need send nothing to join.
//   {"rpc":"NetworkSetWind","view":"NetworkEngine","args":[1,2.5,"text"]}  runs the [RPC] method on the
//       object named by view (left out: every object with a NetworkView); args become its int/float/string/bool
//   {"connected":true}                   server -> client on accepting it (then OnConnectedToServer)
//   {"error":"TooManyConnectedPlayers"}  server -> client on refusing it, then it closes
// The server does not relay between clients (the game has one).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method)] public class RPC : Attribute { }
    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
    public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15, AlreadyConnectedToServer = 16, TooManyConnectedPlayers = 18, CreateSocketOrThreadFailure = -2, EmptyConnectTarget = -4 }

    public class HostData
    {
        public string gameName, comment, gameType;
        public string[] ip;
        public int port, playerLimit, connectedPlayers;
        public bool passwordProtected, useNat;
    }

    public class NetworkView : Behaviour
    {
        /// <summary>Sends to the peers, then runs the local call at once (All; Server on the server).</summary>
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            args = args ?? new object[0];
            bool local = mode == RPCMode.Server && Network.isServer;
            // Buffered modes are sent just like Others and All, and nothing is stored for players
            // who join later, unlike Unity's buffered RPCs.
            if (!local) Network.Send(gameObject.name, name, args);
            if (local || mode == RPCMode.All || mode == RPCMode.AllBuffered) Network.Call(gameObject, name, args);
        }
    }

    class Peer
    {
        internal TcpClient tcp;
        internal StreamReader reader;
        StreamWriter writer;
        internal NetworkConnectionError error = NetworkConnectionError.ConnectionFailed;

        internal Peer(TcpClient c)
        {
            tcp = c;
            c.NoDelay = true;
            reader = new StreamReader(c.GetStream());
            writer = new StreamWriter(c.GetStream()) { NewLine = "\n", AutoFlush = true };
        }

        internal void Write(string line) { try { writer.WriteLine(line); } catch { } }
    }

    public static class Network
    {
        internal static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
        internal static readonly List<Peer> peers = new List<Peer>();
        static readonly object gate = new object();
        static TcpListener listener;
        static Peer pending;     // a client's connection until the server accepts it
        static int session;      // bumped by every start and Disconnect: what an older one posts is dropped
        static bool trying;
        internal static string address;
        internal static int port, maxConnections;
        internal static bool useNat;

        public static bool isServer { get; private set; }
        public static bool isClient { get; private set; }

        static Network()
        {
            Host.FrameStarted += () => { Action a; while (inbox.TryDequeue(out a)) try { a(); } catch (Exception e) { Host.Fail(e); } };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Shut(); } catch { } };
        }

        static void Post(int s, Action a, Action stale = null) { inbox.Enqueue(() => { if (s == session) a(); else if (stale != null) stale(); }); }
        static void Background(ThreadStart run) { new Thread(run) { IsBackground = true }.Start(); }
        static int Begin() { lock (gate) return ++session; }

        static void Broadcast(string message, object value, bool hasValue)
        {
            foreach (GameObject go in Host.SceneObjects) Host.Send(go, message, value, hasValue);
        }

        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (isServer || isClient || trying) return NetworkConnectionError.AlreadyConnectedToServer;
            string setting = Environment.GetEnvironmentVariable("NETWORK_ADDRESS");
            TcpListener l;
            try
            {
                IPAddress ip = string.IsNullOrEmpty(setting) ? IPAddress.Loopback : IPAddress.TryParse(setting, out ip) ? ip : Dns.GetHostAddresses(setting)[0];
                l = new TcpListener(ip, listenPort);
                l.Start();
                address = ip.Equals(IPAddress.Any) || ip.Equals(IPAddress.IPv6Any) ? "127.0.0.1" : ip.ToString();
            }
            catch (Exception e) { Debug.LogError("InitializeServer: " + e.Message); return NetworkConnectionError.CreateSocketOrThreadFailure; }
            listener = l;
            port = ((IPEndPoint)l.LocalEndpoint).Port;
            maxConnections = connections;
            // The flag is only recorded for the host listing; no NAT punchthrough is attempted,
            // unlike Unity when useNat is set.
            Network.useNat = useNat;
            isServer = true;
            int s = Begin();
            Background(() =>
            {
                try
                {
                    while (true)
                    {
                        Peer p = new Peer(l.AcceptTcpClient());
                        Post(s, () => Join(p), p.tcp.Close);
                        Background(() => Read(p, s));
                    }
                }
                catch { }
            });
            Post(s, () => Broadcast("OnServerInitialized", null, false));
            return NetworkConnectionError.NoError;
        }

        static void Join(Peer p)
        {
            if (peers.Count >= maxConnections) { p.Write("{\"error\":\"TooManyConnectedPlayers\"}"); p.tcp.Close(); return; }
            peers.Add(p);
            p.Write("{\"connected\":true}");
            MasterServer.Write();
            // Unity passes the joining NetworkPlayer to OnPlayerConnected, but this message
            // carries no value. The same holds below for OnPlayerDisconnected and
            // OnDisconnectedFromServer, which Unity gives a NetworkPlayer and a
            // NetworkDisconnection.
            Broadcast("OnPlayerConnected", null, false);
        }

        /// <summary>Tries each address in turn; OnConnectedToServer or OnFailedToConnect follows.
        /// The password is not checked (the game hosts without one).</summary>
        public static NetworkConnectionError Connect(string[] IPs, int remotePort, string password = "")
        {
            if (isServer || isClient || trying) return NetworkConnectionError.AlreadyConnectedToServer;
            if (IPs == null || IPs.Length == 0) return NetworkConnectionError.EmptyConnectTarget;
            int s = Begin();
            trying = true;
            Background(() =>
            {
                foreach (string ip in IPs)
                {
                    Peer p;
                    try { p = new Peer(new TcpClient(ip, remotePort)); }
                    catch { continue; }
                    lock (gate)
                    {
                        if (s != session) { p.tcp.Close(); return; }
                        pending = p;
                    }
                    Read(p, s);
                    return;
                }
                Post(s, () => { trying = false; Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed, true); });
            });
            return NetworkConnectionError.NoError;
        }

        static void Read(Peer p, int s)
        {
            try
            {
                for (string line; (line = p.reader.ReadLine()) != null; ) { string l = line; Post(s, () => Receive(p, l)); }
            }
            catch { }
            Post(s, () => Lost(p));
        }

        static void Receive(Peer p, string line)
        {
            JsonElement m, v, a, view;
            try { m = JsonSerializer.Deserialize<JsonElement>(line); }
            catch (Exception) { Debug.LogError("Network: not a message: " + line); return; }
            if (m.TryGetProperty("error", out v)) Enum.TryParse(v.GetString(), out p.error);
            else if (m.TryGetProperty("connected", out v) && p == pending)
            {
                lock (gate) pending = null;
                trying = false;
                peers.Add(p);
                isClient = true;
                Broadcast("OnConnectedToServer", null, false);
            }
            else if (m.TryGetProperty("rpc", out v) && peers.Contains(p))
            {
                List<object> args = new List<object>();
                if (m.TryGetProperty("args", out a)) foreach (JsonElement e in a.EnumerateArray()) args.Add(e);
                // The target is found by object name through GameObject.Find, whereas Unity
                // addresses an RPC by the NetworkViewID of its view.
                if (m.TryGetProperty("view", out view)) Call(GameObject.Find(view.GetString()), v.GetString(), args.ToArray());
                else foreach (GameObject go in Host.SceneObjects) if (go.active && go.networkView) Call(go, v.GetString(), args.ToArray());
            }
        }

        static void Lost(Peer p)
        {
            p.tcp.Close();
            if (!peers.Remove(p))
            {
                if (p != pending) return;
                lock (gate) pending = null;
                trying = false;
                Broadcast("OnFailedToConnect", p.error, true);
            }
            else if (isServer)
            {
                MasterServer.Write();
                Broadcast("OnPlayerDisconnected", null, false);
            }
            else
            {
                isClient = false;
                Broadcast("OnDisconnectedFromServer", null, false);
            }
        }

        /// <summary>Closes every connection (or the one under way) and the listing; this copy gets
        /// OnDisconnectedFromServer while isServer / isClient still tell what it was.</summary>
        public static void Disconnect()
        {
            bool was = isServer || isClient;
            Shut();
            if (was) Broadcast("OnDisconnectedFromServer", null, false);
            isServer = isClient = false;
        }

        static void Shut()
        {
            lock (gate)
            {
                session++;
                if (pending != null) pending.tcp.Close();
                pending = null;
            }
            trying = false;
            foreach (Peer p in peers) p.tcp.Close();
            peers.Clear();
            if (listener != null) listener.Stop();
            listener = null;
            MasterServer.UnregisterHost();
        }

        internal static void Send(string view, string name, object[] args)
        {
            string line = JsonSerializer.Serialize(new Dictionary<string, object> { { "rpc", name }, { "view", view }, { "args", args } }, json);
            foreach (Peer p in peers) p.Write(line);
        }

        /// <summary>Runs the [RPC] method on each component of go that has one, args (values or JSON
        /// elements) converted to its parameter types.</summary>
        internal static void Call(GameObject go, string name, object[] args)
        {
            bool found = false;
            if (go)
                foreach (Component c in go.GetComponents(typeof(MonoBehaviour)))
                    foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        ParameterInfo[] ps = m.GetParameters();
                        // A method matches only when its parameter count equals the argument
                        // count, so an [RPC] method ending in the NetworkMessageInfo that Unity
                        // fills in is never picked.
                        if (m.Name != name || ps.Length != args.Length || !m.IsDefined(typeof(RPC), true)) continue;
                        found = true;
                        try
                        {
                            object[] values = new object[ps.Length];
                            for (int i = 0; i < ps.Length; i++) values[i] = Arg(args[i], ps[i].ParameterType);
                            object result = m.Invoke(c, values);
                            if (result is IEnumerator) Host.StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
                        }
                        catch (Exception e) { Host.Fail(e is TargetInvocationException ? e.InnerException : e); }
                        break;
                    }
            if (!found) Debug.LogError("RPC call failed: no [RPC] method '" + name + "' on " + (go ? go.name : "(no object)"));
        }

        static object Arg(object v, Type t)
        {
            if (v is JsonElement e) v = e.ValueKind == JsonValueKind.String ? e.GetString() : e.ValueKind == JsonValueKind.Null ? null : e.GetRawText();
            if (v == null || t.IsInstanceOfType(v)) return v;
            if (t == typeof(int) && v is string) return (int)Math.Round(double.Parse((string)v, CultureInfo.InvariantCulture));
            // Only types that Convert handles come out of a received message. Engine types such as
            // Vector3 or NetworkViewID, which Unity RPCs accept, are not converted from their JSON
            // text here.
            return t == typeof(string) ? Convert.ToString(v, CultureInfo.InvariantCulture) : Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }
    }

    public static class MasterServer
    {
        class HostFile : HostData { public int pid; }

        static string[] registration;
        static string file;
        static HostData[] list = new HostData[0];
        static string Folder { get { string d = Environment.GetEnvironmentVariable("MASTERSERVER_DIR"); return string.IsNullOrEmpty(d) ? Path.Combine(Path.GetTempPath(), "masterserver") : d; } }

        public static void RegisterHost(string gameTypeName, string gameName, string comment)
        {
            if (!Network.isServer) { Debug.LogError("MasterServer.RegisterHost: no server is running"); return; }
            registration = new string[] { gameTypeName, gameName, comment };
            // Unlike Unity, no OnMasterServerEvent with RegistrationSucceeded follows; the entry
            // is only written to a file.
            Write();
        }

        /// <summary>(Re)writes this copy's entry: the address and port it listens on, the player count
        /// (the server is one of them).</summary>
        internal static void Write()
        {
            if (registration == null || !Network.isServer) return;
            HostFile h = new HostFile
            {
                gameType = registration[0], gameName = registration[1], comment = registration[2], ip = new string[] { Network.address },
                port = Network.port, playerLimit = Network.maxConnections + 1, connectedPlayers = Network.peers.Count + 1,
                useNat = Network.useNat, pid = Environment.ProcessId,
            };
            try
            {
                Directory.CreateDirectory(Folder);
                file = file ?? Path.Combine(Folder, h.pid + "_" + h.port + ".json");
                File.WriteAllText(file + ".tmp", JsonSerializer.Serialize(h, Network.json));
                File.Move(file + ".tmp", file, true);
            }
            catch (Exception e) { Debug.LogError("MasterServer: " + e.Message); }
        }

        public static void UnregisterHost()
        {
            registration = null;
            if (file != null) try { File.Delete(file); } catch { }
            file = null;
        }

        /// <summary>Reads the hosts of that game type; entries of copies no longer running are removed.</summary>
        public static void RequestHostList(string gameTypeName)
        {
            // The list is read at once and no OnMasterServerEvent with HostListReceived is sent,
            // whereas Unity fetches it asynchronously and reports it through that message.
            List<HostData> found = new List<HostData>();
            string[] files = Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.json") : new string[0];
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string f in files)
                try
                {
                    HostFile h = JsonSerializer.Deserialize<HostFile>(File.ReadAllText(f), Network.json);
                    if (h.pid != 0 && !Running(h.pid)) File.Delete(f);
                    else if (h.gameType == gameTypeName) found.Add(h);
                }
                catch { }
            list = found.ToArray();
        }

        static bool Running(int pid)
        {
            try { return !System.Diagnostics.Process.GetProcessById(pid).HasExited; }
            catch { return false; }
        }

        public static HostData[] PollHostList() { return (HostData[])list.Clone(); }
    }
}
