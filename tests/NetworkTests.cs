/*
 * xUnit tests that drive the network layer from outside: each test gets a new instance, which
 * builds a NetworkManager on a new GameObject and loads the menu. The tests then connect, feed
 * server events through the EsEngine delegates, and check EsEngine.Sent, the level name, the
 * static flags and listener counts. Parallel runs are off, as the tests share static state:
 * Singleton<PartyServices>, GameController.gameController, UIMenuController.LostConnectionToGame,
 * Application.loadedLevelName and the list of live objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Branevia.Ballistic.Party;
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.Core;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts NetworkManager as the engine does and plays the server through the stand-in engine.
public class NetworkTests
{
    private readonly GameObject m_object = new GameObject();
    private readonly NetworkManager m_manager;
    private readonly NetworkPartyController m_party;
    private readonly PartyRequest m_invite = new PartyRequest { Action = "invite", PlayerName = "bob" };

    public NetworkTests()
    {
        // Reset first, since the flag is static and an earlier test may have left it true.
        UIMenuController.LostConnectionToGame = false;
        m_manager = m_object.AddComponent<NetworkManager>();
        m_party = m_manager.partyController;
        LoadLevel("1_menu");
    }

    private void LoadLevel(string p_name)
    {
        Application.LoadLevel(p_name);
        // No frame loop runs, so Update is delivered by hand after each load.
        m_object.SendMessage("Update");
    }

    private EsEngine Connect()
    {
        m_manager.serverController.Connect();
        // The engine of the ElectroServer that Connect just created; a later Connect makes a new
        // one.
        return m_manager.serverController.GetESPeer().Engine;
    }

    private static void JoinPartyRoom(EsEngine p_engine)
    {
        // Room 7 in zone 3 with the 'PartyController' handle; SendToRoomNeedsAPartyRoom expects
        // room sends to carry these ids.
        p_engine.JoinRoomEvent(new JoinRoomEvent { RoomId = 7, ZoneId = 3, PluginHandles = { "PartyController" } });
    }

    private static PluginMessageEvent Message(string p_plugin, string p_key, string p_value)
    {
        EsObject l_object = new EsObject();
        l_object.setString(p_key, p_value);
        // Every message carries player 'alice' and success true, so one helper builds both shapes;
        // the key argument decides what IsPartyEvent sees.
        l_object.setString("player", "alice");
        l_object.setBoolean("success", true);
        return new PluginMessageEvent { PluginName = p_plugin, Parameters = l_object };
    }

    [Fact]
    public void StartUpConnectAndSendToManager()
    {
        // Expects the component to publish itself in a static as soon as it is added.
        Assert.Same(m_manager, NetworkManager.networkManager);
        // Sent before connecting; the single entry asserted below shows it was not kept for later.
        m_party.SendToManager(m_invite);
        EsEngine l_engine = Connect();
        m_party.SendToManager(m_invite);
        // Expects plugin 'PTY' with the 'action' and 'player' keys that
        // BuildEsObjectFromPartyRequest writes.
        PluginRequest l_sent = Assert.Single(l_engine.Sent);
        Assert.Equal("PTY", l_sent.PluginName);
        Assert.Equal("invite", l_sent.Parameters.getString("action"));
        Assert.Equal("bob", l_sent.Parameters.getString("player"));
    }

    [Fact]
    public void NetworkErrorIsForwardedOnceThenDisconnects()
    {
        EsEngine l_engine = Connect();
        int l_errors = 0;
        // One error should reach the manager's listeners once and leave no peer, after which a
        // send records nothing on the old engine.
        m_manager.onNetworkError += evt => l_errors++;
        l_engine.GenericErrorResponse(new GenericErrorResponse());
        Assert.Equal(1, l_errors);
        Assert.Null(m_manager.serverController.GetESPeer());
        m_party.SendToManager(m_invite);
        Assert.Empty(l_engine.Sent);
    }

    [Fact]
    public void LostConnectionReturnsToMenuUnlessOnIt()
    {
        // First round, on the menu: the error must neither clear the live GameController nor set
        // the flag.
        new GameObject().AddComponent<GameController>();
        Connect().GenericErrorResponse(new GenericErrorResponse());
        Assert.NotNull(GameController.gameController);
        Assert.False(UIMenuController.LostConnectionToGame);

        // Second round, from the lobby: expected to end on 1_menu with the flag set.
        LoadLevel("2_lobby");
        Connect().GenericErrorResponse(new GenericErrorResponse());
        Assert.Equal("1_menu", Application.loadedLevelName);
        Assert.True(UIMenuController.LostConnectionToGame);

        // Cleared so the third round's assertion cannot pass on the second round's value.
        UIMenuController.LostConnectionToGame = false;
        LoadLevel("3_game");
        // Added after the load, since LoadLevel sends OnDestroy to unkept objects and would clear
        // the static.
        new GameObject().AddComponent<GameController>();
        Connect().GenericErrorResponse(new GenericErrorResponse());
        Assert.Equal("1_menu", Application.loadedLevelName);
        Assert.True(UIMenuController.LostConnectionToGame);
        // Expects null, which the level load back to the menu gives through OnDestroy.
        Assert.Null(GameController.gameController);
    }

    [Fact]
    public void SendToRoomNeedsAPartyRoom()
    {
        EsEngine l_engine = Connect();
        // The console is captured to count warnings and restored before asserting, so a failed
        // assertion does not leave it captured.
        TextWriter l_out = Console.Out;
        StringWriter l_log = new StringWriter();
        Console.SetOut(l_log);
        m_party.SendToRoom(m_invite);
        // A room without the 'PartyController' handle should not count as the party room.
        l_engine.JoinRoomEvent(new JoinRoomEvent { RoomId = 5, ZoneId = 3 });
        m_party.SendToRoom(m_invite);
        Console.SetOut(l_out);
        // Split giving 3 parts means the warning appeared exactly twice: once with no room and
        // once in room 5.
        Assert.Equal(3, l_log.ToString().Split("You're not in a room!").Length);
        Assert.Empty(l_engine.Sent);

        JoinPartyRoom(l_engine);
        m_party.SendToRoom(m_invite);
        PluginRequest l_sent = Assert.Single(l_engine.Sent);
        Assert.Equal("PTC", l_sent.PluginName);
        // The request is expected to carry the room and zone of the joined party room, 7 and 3.
        Assert.Equal(7, l_sent.RoomId);
        Assert.Equal(3, l_sent.ZoneId);
    }

    [Fact]
    public void PartyRoomIsClearedOnlyByLeavingOrEvictionFromIt()
    {
        EsEngine l_engine = Connect();
        int l_drops = 0;
        Singleton<PartyServices>.Instance.onDroppedFromRoom += () => l_drops++;
        JoinPartyRoom(l_engine);
        // Room 8 is not party room 7, so the send after this leave must still go out.
        l_engine.LeaveRoomEvent(new LeaveRoomEvent { RoomId = 8, ZoneId = 3 });
        m_party.SendToRoom(m_invite);
        l_engine.LeaveRoomEvent(new LeaveRoomEvent { RoomId = 7, ZoneId = 3 });
        m_party.SendToRoom(m_invite);
        // One entry: the send after leaving room 8 went out, the one after leaving room 7 did not.
        Assert.Single(l_engine.Sent);

        JoinPartyRoom(l_engine);
        l_engine.UserEvictedFromRoomEvent(new UserEvictedFromRoomEvent { RoomId = 7, ZoneId = 3 });
        m_party.SendToRoom(m_invite);
        Assert.Single(l_engine.Sent);
        // Only the eviction counts as a drop; leaving room 7 raised none.
        Assert.Equal(1, l_drops);
    }

    [Fact]
    public void PartyMessagesReachTheirListeners()
    {
        EsEngine l_engine = Connect();
        List<object> l_received = new List<object>();
        Singleton<PartyServices>.Instance.onPartyEvent += l_received.Add;
        Singleton<PartyServices>.Instance.onPartyResponse += l_received.Add;
        l_engine.PluginMessageEvent(Message("PTY", "event", "invited"));
        l_engine.PluginMessageEvent(Message("PTC", "action", "kick"));
        l_engine.PluginMessageEvent(Message("CHAT", "event", "said"));
        // The PTY message with 'event' becomes a PartyEvent, the PTC one with 'action' a
        // PartyResponse, and CHAT yields nothing, giving 'invited alice' and 'kick succeeded'.
        Assert.Equal(new[] { "invited alice", "kick succeeded" }, l_received.ConvertAll(l_item => l_item.ToString()));
    }

    [Fact]
    public void HandlersStandOnceAfterLevelLoads()
    {
        int l_before = 0, l_after = 0, l_events = 0;
        m_manager.onNetworkError += evt => l_before++;
        LoadLevel("2_lobby");
        LoadLevel("3_game");
        m_manager.onNetworkError += evt => l_after++;
        // Subscriptions from earlier tests stay on the shared instance, but they count only into
        // their own locals.
        Singleton<PartyServices>.Instance.onPartyEvent += evt => l_events++;
        EsEngine l_engine = Connect();
        l_engine.PluginMessageEvent(Message("PTY", "event", "invited"));
        l_engine.GenericErrorResponse(new GenericErrorResponse());
        Assert.Equal(1, l_events);
        Assert.Equal(0, l_before);
        // Handlers added before the two loads must be gone and those added after must fire once,
        // so l_before stays 0 while l_after and l_events reach 1.
        Assert.Equal(1, l_after);
    }
}
