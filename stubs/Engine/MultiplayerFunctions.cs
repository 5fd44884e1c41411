// Stand-in for the networking helper package (MultiplayerFunctions, GameSettings).
// SKELETON: to be replaced by the working stand-in.
using UnityEngine;

public class MultiplayerFunctions : MonoBehaviour
{
    public delegate void VoidDelegate();
    public static MultiplayerFunctions SP;
    public int defaultServerPort = 25000;
    void Awake() { SP = this; }
    public void SetHostListDelegate(VoidDelegate d) { }
    public void FetchHostList() { }
    public HostData[] GetHostData() { return new HostData[0]; }
    public void HostDataConnect(HostData host, string password, bool doRetry, VoidDelegate onFailed) { }
    public void StartServer(string password, int port, int maxPlayers, bool useNat) { }
    public void RegisterHost(string title, string comment) { }
    public bool IsConnecting() { return false; }
    public void CancelConnection() { }
}

public static class GameSettings
{
    public static string motd, device, serverTitle, IP, password;
    public static int port, players;
    public static void Clear() { }
}
