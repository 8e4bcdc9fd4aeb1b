/*
 * Bridges party requests and replies between the client and two ElectroServer plugins, "PTY" for
 * requests not tied to a room and "PTC" for the current party room, handing incoming messages to
 * PartyServices. The constructor captures the NetworkManager singleton and its server controller.
 * Enable hooks connect and disconnect events: connecting fetches the ElectroServer peer and
 * attaches engine handlers, and disconnecting clears the state and detaches them. Join, leave and
 * eviction events track which room and zone is the party room. Sends are dropped silently while no
 * peer is connected.
 */
using Branevia.Ballistic.Party;
using Electrotank.Electroserver5.Api;
using UnityEngine;

public class NetworkPartyController : INetworkComponent
{
    /// <summary>
    /// Only rooms whose plugin handles include this name are treated as the party room.
    /// </summary>
    private const string PARTY_ROOM_PLUGIN_NAME = "PartyController";
    private bool                        m_connected;
    private NetworkManager              m_networkManager;
    private NetworkGameServerController m_serverController;
    private Electrotank.Electroserver5.Core.ElectroServer m_esPeer;

    /// <summary>
    /// -1 in either id means no party room is currently known.
    /// </summary>
    private int m_roomId;
    private int m_zoneId;

    public NetworkPartyController()
    {
        m_networkManager   = NetworkManager.networkManager;
        m_serverController = m_networkManager.serverController;

        m_connected        = false;
        m_roomId           = -1;
        m_zoneId           = -1;
    }

    ~NetworkPartyController()
    {
        m_serverController.onConnectedToServer -= ConnectedToServer;
        m_serverController.onDisconnectedFromServer -= DisconnectedFromServer;
    }

    /// <summary>
    /// Sent to the "PTY" plugin with no room or zone, so it needs a connection but not a party
    /// room.
    /// </summary>
    public void SendToManager(PartyRequest p_request)
    {
        if (!m_connected) { return; }

        PluginRequest l_request = new PluginRequest();
        l_request.PluginName = "PTY";
        l_request.Parameters = PartyDataMapper.BuildEsObjectFromPartyRequest(p_request);

        m_esPeer.Engine.Send(l_request);
    }

    /// <summary>
    /// Needs both ids. For example, with m_roomId 5 and m_zoneId -1, it logs the warning and sends
    /// nothing.
    /// </summary>
    public void SendToRoom(PartyRequest p_request)
    {
        if (!m_connected) { return; }
        if (m_roomId == -1 || m_zoneId == -1)
        {
            Debug.LogWarning("You're not in a room!");
            return;
        }

        PluginRequest l_request = new PluginRequest();
        l_request.PluginName = "PTC";
        l_request.Parameters = PartyDataMapper.BuildEsObjectFromPartyRequest(p_request);
        l_request.RoomId     = m_roomId;
        l_request.ZoneId     = m_zoneId;

        m_esPeer.Engine.Send(l_request);
    }

    /// <summary>
    /// Removing before adding keeps one subscription per handler across repeated Enable calls.
    /// </summary>
    public void Enable()
    {
        if (m_serverController != null)
        {
            m_serverController.onConnectedToServer -= ConnectedToServer;
            m_serverController.onConnectedToServer += ConnectedToServer;
            m_serverController.onDisconnectedFromServer -= DisconnectedFromServer;
            m_serverController.onDisconnectedFromServer += DisconnectedFromServer;
        }
    }

    /// <summary>
    /// When GetESPeer returns null, m_connected stays false, so both send methods keep returning
    /// early.
    /// </summary>
    private void ConnectedToServer(ConnectToServerEvent evt)
    {
        m_esPeer = m_serverController.GetESPeer();
        if (m_esPeer == null) { return; }

        m_connected = true;
        m_esPeer.Engine.PluginMessageEvent     += PluginMessageEvt;
        m_esPeer.Engine.GenericErrorResponse   += OnGenericError;

        m_esPeer.Engine.JoinRoomEvent          += JoinRoomEventHandler;
        m_esPeer.Engine.LeaveRoomEvent         += LeaveRoomEventHandler;
        m_esPeer.Engine.UserEvictedFromRoomEvent += UserEvictedFromRoomEventHandler;
    }

    /// <summary>
    /// The ids are reset even when no peer was obtained. m_esPeer keeps its old reference until the
    /// next connection replaces it.
    /// </summary>
    private void DisconnectedFromServer(DisconnectedFromServerEvent evt)
    {
        m_connected = false;
        m_roomId = -1;
        m_zoneId = -1;
        if (m_esPeer != null)
        {
            m_esPeer.Engine.PluginMessageEvent     -= PluginMessageEvt;
            m_esPeer.Engine.GenericErrorResponse   -= OnGenericError;

            m_esPeer.Engine.JoinRoomEvent            -= JoinRoomEventHandler;
            m_esPeer.Engine.LeaveRoomEvent           -= LeaveRoomEventHandler;
            m_esPeer.Engine.UserEvictedFromRoomEvent -= UserEvictedFromRoomEventHandler;
        }
    }

    /// <summary>
    /// Joining any other room leaves the tracked ids unchanged.
    /// </summary>
    private void JoinRoomEventHandler(JoinRoomEvent p_evt)
    {
        if (!p_evt.PluginHandles.Contains(PARTY_ROOM_PLUGIN_NAME)) { return; }

        m_roomId = p_evt.RoomId;
        m_zoneId = p_evt.ZoneId;
    }

    /// <summary>
    /// Clears the tracked room only when both the room id and the zone id match it.
    /// </summary>
    private void LeaveRoomEventHandler(LeaveRoomEvent p_evt)
    {
        if (p_evt.RoomId == m_roomId && p_evt.ZoneId == m_zoneId)
        {
            m_roomId = -1;
            m_zoneId = -1;
        }
    }

    /// <summary>
    /// Uses the same match as leaving, but also tells PartyServices that the player was dropped.
    /// </summary>
    private void UserEvictedFromRoomEventHandler(UserEvictedFromRoomEvent p_evt)
    {
        if (p_evt.RoomId == m_roomId && p_evt.ZoneId == m_zoneId)
        {
            m_roomId = -1;
            m_zoneId = -1;
            Singleton<PartyServices>.Instance.DroppedFromRoom();
        }
    }

    /// <summary>
    /// Messages from plugins other than "PTY" and "PTC" are ignored. IsPartyEvent decides whether
    /// the payload is a server-initiated event or a response to an earlier request.
    /// </summary>
    private void PluginMessageEvt(PluginMessageEvent p_evt)
    {
        if (p_evt.PluginName == "PTY" || p_evt.PluginName == "PTC")
        {
            EsObject l_object = p_evt.Parameters;
            if (PartyDataMapper.IsPartyEvent(l_object))
            {
                PartyEvent l_event = PartyDataMapper.BuildPartyEventFromEsObject(l_object);
                Debug.Log("Party Request: " + l_event);
                Singleton<PartyServices>.Instance.HandleEvent(l_event);
            }
            else
            {
                PartyResponse l_response = PartyDataMapper.buildPartyResponseFromEsObject(l_object);
                Debug.Log("Party Response: " + l_response);
                Singleton<PartyServices>.Instance.HandleResponse(l_response);
            }
        }
    }

    private void OnGenericError(GenericErrorResponse response)
    {
    }
}
