/*
 * Custom Mirror network manager. It spawns each joining player's prefab at the start transform's
 * position and rotation and binds it to that connection, while disconnects use the base handling.
 */
using UnityEngine;

namespace Mirror
{
    [AddComponentMenu("")]
    public class NetworkManagerScript : NetworkManager
    {
        public Transform start;

        public override void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            GameObject player = Instantiate(playerPrefab, start.position, start.rotation);
            NetworkServer.AddPlayerForConnection(conn, player);
        }

        public override void OnServerDisconnect(NetworkConnectionToClient conn)
        {
            base.OnServerDisconnect(conn);
        }

    }
}
