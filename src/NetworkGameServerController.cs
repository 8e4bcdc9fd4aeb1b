/*
 * Owns the link to the game server: Connect makes a fresh ElectroServer, hooks its engine's
 * generic error responses and announces the connection, while Disconnect unhooks and drops that
 * peer and announces the disconnection. A generic error from the engine becomes a
 * NetworkErrorEvent raised through the inherited onNetworkError, so listeners on this component
 * hear server errors. Awake attaches a NetworkClock to the same GameObject, which Clock exposes.
 */
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.Core;

public delegate void OnConnectedToServer(ConnectToServerEvent evt);
public delegate void OnConnectionFailed(ConnectionFailedEvent evt);
public delegate void OnDisconnectedFromServer(DisconnectedFromServerEvent evt);

public class ConnectToServerEvent
{
}

public class ConnectionFailedEvent
{
}

public class DisconnectedFromServerEvent
{
}

public class NetworkGameServerController : NetworkComponent
{
    public event OnConnectedToServer onConnectedToServer;
    public event OnConnectionFailed onConnectionFailed;
    public event OnDisconnectedFromServer onDisconnectedFromServer;

    private NetworkClock  m_clock;
    private ElectroServer m_esPeer;

    public NetworkClock Clock
    {
        get
        {
            return m_clock;
        }
    }

    protected void Awake()
    {
        m_clock = gameObject.AddComponent<NetworkClock>();
    }

    public ElectroServer GetESPeer()
    {
        return m_esPeer;
    }

    public void Connect()
    {
        m_esPeer = new ElectroServer();
        m_esPeer.Engine.GenericErrorResponse += GenericError;
        if (onConnectedToServer != null) { onConnectedToServer(new ConnectToServerEvent()); }
    }

    // No caller shows what the flag means, so it has no branch.
    public void Disconnect(bool p_flag)
    {
        // Returns when there is no peer, so a second Disconnect raises no second disconnection
        // event.
        if (m_esPeer == null) { return; }

        // Unhooked before the peer is dropped, so later errors from that engine no longer reach
        // GenericError.
        m_esPeer.Engine.GenericErrorResponse -= GenericError;
        m_esPeer = null;
        if (onDisconnectedFromServer != null) { onDisconnectedFromServer(new DisconnectedFromServerEvent()); }
    }

    private void GenericError(GenericErrorResponse p_response)
    {
        RaiseNetworkError(new NetworkErrorEvent());
    }
}
