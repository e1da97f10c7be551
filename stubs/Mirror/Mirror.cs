// Stand-in for Mirror (no registry here serves it): one process is the host; Commands and ClientRpcs run in place.
using System;
using System.Linq;
using UnityEngine;

namespace Mirror;

public class CommandAttribute : Attribute
{
    /// <summary>
    /// This stub never checks it. Mirror rejects a Command from a client without authority when it
    /// is true.
    /// </summary>
    public bool requiresAuthority = true;
}

public class ClientRpcAttribute : Attribute;

public class NetworkBehaviour : MonoBehaviour
{
    public bool isServer { get; internal set; }
    public bool isLocalPlayer { get; internal set; }
    // The host is the server of every networked object, so none is a client only.
    public bool isClientOnly => false;
}

public class NetworkConnectionToClient
{
    public int connectionId;
    internal GameObject player;
}

public static class NetworkServer
{
    public static void AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
    {
        conn.player = player;
        foreach (var behaviour in player.components.OfType<NetworkBehaviour>())
        {
            behaviour.isServer = true;
            behaviour.isLocalPlayer = conn.connectionId == 0;
        }
    }
}

public class NetworkManager : MonoBehaviour
{
    public GameObject playerPrefab;
    int nextConnectionId;

    public void StartHost()
    {
        foreach (var behaviour in FindObjectsOfType<NetworkBehaviour>())
        {
            behaviour.isServer = true;
        }
        Join();
    }

    // A client connects, with the next id, or disconnects.
    public NetworkConnectionToClient Join()
    {
        var conn = new NetworkConnectionToClient { connectionId = nextConnectionId++ };
        OnServerAddPlayer(conn);
        return conn;
    }

    public void Leave(NetworkConnectionToClient conn) => OnServerDisconnect(conn);

    public virtual void OnServerAddPlayer(NetworkConnectionToClient conn) =>
        NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab));

    public virtual void OnServerDisconnect(NetworkConnectionToClient conn) => Destroy(conn.player);
}
