/*
 * Keeps one persistent network hub alive across scene loads and funnels the error events of its
 * network components into a single onNetworkError event. Awake registers the instance, attaches
 * the server, room, game and stats controllers to the same GameObject and creates the party
 * controller. Enable turns each component on and subscribes the hub's handlers to their events.
 * After every level load, outside listeners are dropped and Enable runs again on the next Update.
 * Any forwarded error ends with a server disconnect, and losing the game server sends the player
 * back to the menu.
 */
using UnityEngine;

/// <summary>
/// NetworkManager gathers every NetworkComponent and exports their error event within a single entry point
/// </summary>
/// <remarks>NetworkComponent offers a onNetworkError that no longer use its object as Invoker nor do the NetworkManager
/// exports them. This is useful to wrap a consistent flow of network error recovery (i.e: on every network error,
/// return to the login screen).</remarks>
public class NetworkManager : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Awake, so the static accessor returns null before any NetworkManager has
    /// woken.
    /// </summary>
    private static NetworkManager _networkManager;
    public static NetworkManager networkManager
    {
        get
        {
            return _networkManager;
        }
    }

    public event OnNetworkError onNetworkError;

    public NetworkGameServerController serverController;
    public NetworkRoomController roomController;
    public NetworkGameController gameController;
    public NetworkStats networkStats;

    /// <summary>
    /// Read through serverController on every access, so it reflects whatever clock that controller
    /// currently holds.
    /// </summary>
    public NetworkClock clock
    {
        get
        {
            return serverController.Clock;
        }
    }

    public NetworkPartyController partyController;

    /// <summary>
    /// _networkManager and serverController must be set before the party controller is constructed,
    /// because its constructor reads both through the static accessor.
    /// </summary>
    protected void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        _networkManager = this;

        serverController = gameObject.AddComponent<NetworkGameServerController>();

        roomController = gameObject.AddComponent<NetworkRoomController>();

        gameController = gameObject.AddComponent<NetworkGameController>();

        networkStats = gameObject.AddComponent<NetworkStats>();

        partyController = new NetworkPartyController();

        CodeStage.AntiCheat.Detectors.InjectionDetector.StartDetection(null);
    }

    /// <summary>
    /// Each subscription below removes the handler before adding it, so calling Enable twice still
    /// leaves exactly one copy of each handler.
    /// </summary>
    public void Enable()
    {
        if (serverController != null)
        {
            serverController.Enable();
        }

        if (roomController != null)
        {
            roomController.Enable();
        }

        if (gameController != null)
        {
            gameController.Enable();
        }

        if (clock != null)
        {
            clock.Enable();
        }

        if (networkStats != null)
        {
            networkStats.Enable();
        }

        if (partyController != null)
        {
            partyController.Enable();
        }

        if (serverController != null)
        {
            serverController.onConnectionFailed -= ConnectionFailed;
            serverController.onConnectionFailed += ConnectionFailed;
            serverController.onNetworkError -= NetworkError;
            serverController.onNetworkError += NetworkError;
            serverController.onDisconnectedFromServer -= DisconnectedFromGameServer;
            serverController.onDisconnectedFromServer += DisconnectedFromGameServer;
        }

        if (roomController != null)
        {
            roomController.onNetworkError -= NetworkError;
            roomController.onNetworkError += NetworkError;
        }

        if (gameController != null)
        {
            gameController.onNetworkError -= NetworkError;
            gameController.onNetworkError += NetworkError;
        }

        if (clock != null)
        {
            clock.onNetworkError -= NetworkError;
            clock.onNetworkError += NetworkError;
        }
    }

    void OnLevelWasLoaded(int p_level)
    {
        onNetworkError = null; // force a clean from a previous call
        // Enable is deferred to the next Update rather than run here.
        callEnableOnComponents = true;
    }

    /// <summary>
    /// Set by OnLevelWasLoaded and cleared after one Enable call, so each level load re-enables the
    /// components once.
    /// </summary>
    bool callEnableOnComponents = false;
    void Update()
    {
        if (callEnableOnComponents)
        {
            Enable();
            callEnableOnComponents = false;
        }
    }

    /// <summary>
    /// Does nothing while the "1_menu" level is loaded. Otherwise it sets LostConnectionToGame and
    /// uses the running GameController's ReturnToMenu, or MapLoader.LoadMenu(true) when no
    /// GameController exists.
    /// </summary>
    public void DisconnectedFromGameServer(DisconnectedFromServerEvent evt)
    {
        if (Application.loadedLevelName == "1_menu")
            return;
        UIMenuController.LostConnectionToGame = true;

        if (GameController.gameController != null)
        {
            Debug.Log("RETURNING TO MENU AT NETWORK MANAGER.");
            GameController.gameController.ReturnToMenu();
        }
        else
            MapLoader.Instance.LoadMenu(true);
    }

    /// <summary>
    /// Outside subscribers are notified before the server disconnect is requested.
    /// </summary>
    private void NetworkError(NetworkErrorEvent evt)
    {
        if (onNetworkError != null) { onNetworkError(evt); }

        if (serverController != null)
        {
            serverController.Disconnect(false);
        }
    }

    private void ConnectionFailed(ConnectionFailedEvent evt)
    {
    }
}
