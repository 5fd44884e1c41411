// Stand-in for the Unity engine's legacy networking (Network, NetworkView, MasterServer, HostData).
// SKELETON: to be replaced by the working loopback stand-in.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method)] public class RPC : Attribute { }
    public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }
    public enum NetworkConnectionError { NoError, ConnectionFailed, TooManyConnectedPlayers, AlreadyConnectedToServer }

    public class HostData
    {
        public string gameName, comment, gameType;
        public string[] ip;
        public int port, playerLimit, connectedPlayers;
        public bool passwordProtected, useNat;
    }

    public class NetworkView : Behaviour
    {
        public void RPC(string name, RPCMode mode, params object[] args) { }
    }

    public static class Network
    {
        public static bool isServer, isClient;
        public static void Disconnect() { }
    }

    public static class MasterServer
    {
        public static void UnregisterHost() { }
    }
}
