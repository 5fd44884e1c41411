// Stand-in for the networking helper package (MultiplayerFunctions, GameSettings): a small working
// replacement written from its callers in src/Multiplayer.cs, over the engine stand-in's Network and
// MasterServer. Only the members the lobby calls.
using UnityEngine;

/// <summary>Added to the lobby's object: hosts, lists the hosts of this game and connects to one.
/// The host list is fetched when it starts, so the lobby shows it at once.</summary>
public class MultiplayerFunctions : MonoBehaviour
{
    public delegate void VoidDelegate();
    public static MultiplayerFunctions SP;
    public int defaultServerPort = 25000;
    /// <summary>The game type the hosts are listed under on the master server.</summary>
    public string gameTypeName = "ArtilleryGame";

    VoidDelegate hostListDelegate, onFinalFail;
    bool listRequested, connecting;
    HostData target;
    string targetPassword;
    int retries;

    void Awake() { SP = this; }
    void Start() { FetchHostList(); }

    /// <summary>The list arrives in the frame after the request: the delegate is called from here.</summary>
    void Update()
    {
        if (!listRequested) return;
        listRequested = false;
        if (hostListDelegate != null) hostListDelegate();
    }

    public void SetHostListDelegate(VoidDelegate d) { hostListDelegate = d; }
    public void FetchHostList() { MasterServer.RequestHostList(gameTypeName); listRequested = true; }
    public HostData[] GetHostData() { return MasterServer.PollHostList(); }

    /// <summary>Connects to the host's addresses; with doRetry a failed attempt is tried once more,
    /// then onFailed is called. A call while a connection is under way is ignored.</summary>
    public void HostDataConnect(HostData host, string password, bool doRetry, VoidDelegate onFailed)
    {
        if (connecting || host == null) return;
        target = host;
        targetPassword = password;
        retries = doRetry ? 1 : 0;
        onFinalFail = onFailed;
        connecting = true;
        TryConnect();
    }

    void TryConnect()
    {
        NetworkConnectionError error = Network.Connect(target.ip, target.port, targetPassword);
        if (error != NetworkConnectionError.NoError) OnFailedToConnect(error);
    }

    void OnConnectedToServer() { connecting = false; }

    void OnFailedToConnect(NetworkConnectionError error)
    {
        if (!connecting) return;
        if (retries-- > 0) { TryConnect(); return; }
        connecting = false;
        Debug.Log("Could not connect to " + target.gameName + ": " + error);
        if (onFinalFail != null) onFinalFail();
    }

    /// <summary>Listens on port, or the next free one of the nine after it. The password is not kept:
    /// the lobby hosts without one.</summary>
    public void StartServer(string password, int port, int maxPlayers, bool useNat)
    {
        NetworkConnectionError error = NetworkConnectionError.CreateSocketOrThreadFailure;
        for (int i = 0; i < 10 && error == NetworkConnectionError.CreateSocketOrThreadFailure; i++)
            error = Network.InitializeServer(maxPlayers, port + i, useNat);
        if (error != NetworkConnectionError.NoError) Debug.LogError("Could not start the server: " + error);
    }

    public void RegisterHost(string title, string comment) { MasterServer.RegisterHost(gameTypeName, title, comment); }
    public bool IsConnecting() { return connecting; }

    public void CancelConnection()
    {
        if (!connecting) return;
        connecting = false;
        Network.Disconnect();
    }
}

/// <summary>The settings of the game being hosted.</summary>
public static class GameSettings
{
    public static string motd, device, serverTitle, IP, password;
    public static int port, players;

    public static void Clear()
    {
        motd = device = serverTitle = IP = password = string.Empty;
        port = players = 0;
    }
}
