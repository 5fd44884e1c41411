/*
 * Holds one master-server HostData entry plus copies of its fields, filled by ReloadHosts and read
 * by SetGameList and SelectGame.
 */
using System;
using UnityEngine;

[Serializable]
public class MyHostData
{
    public HostData realHostData;
    public string title;
    public bool useNAT;
    public int connectedPlayers;
    public int maxPlayers;
    public string[] IP;
    public int port;
    public bool passwordProtected;
    public bool isDedicated;
    public int gameVersion;
    public string device;
}
