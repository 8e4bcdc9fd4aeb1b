// The start: plays the engine (stubs/UnityEngine.cs) and the game server (the engine of
// stubs/ElectroServer.cs) around the network layer, and prints what is sent and received.
using System;
using Branevia.Ballistic.Party;
using Electrotank.Electroserver5.Api;
using UnityEngine;

// The AddComponent shown calls Awake at once, before the first level load.
GameObject l_object = new GameObject();
NetworkManager l_manager = l_object.AddComponent<NetworkManager>();
Application.LoadLevel("1_menu");
// No frame loop runs, so Update is sent by hand after each level load.
l_object.SendMessage("Update");
// The shared instance, so these listeners see whatever any code raises through
// Singleton<PartyServices>.
PartyServices l_services = Singleton<PartyServices>.Instance;
l_services.onPartyEvent += evt => Console.WriteLine("Listener got event: " + evt);
l_services.onPartyResponse += response => Console.WriteLine("Listener got response: " + response);
l_services.onDroppedFromRoom += () => Console.WriteLine("Listener: dropped from the party room");

l_manager.serverController.Connect();
var l_engine = l_manager.serverController.GetESPeer().Engine;
NetworkPartyController l_party = l_manager.partyController;
PartyRequest l_invite = new PartyRequest { Action = "invite", PlayerName = "bob" };
l_party.SendToManager(l_invite);
// Sent before any room is joined; room 7 below carries the 'PartyController' handle.
l_party.SendToRoom(l_invite);
l_engine.JoinRoomEvent(new JoinRoomEvent { RoomId = 7, ZoneId = 3, PluginHandles = { "PartyController" } });
l_party.SendToRoom(l_invite);
foreach (PluginRequest l_request in l_engine.Sent)
{
    Console.WriteLine("Sent " + l_request.PluginName + " to room " + l_request.RoomId + ", zone " + l_request.ZoneId);
}

// Has an 'event' key, so IsPartyEvent is true; the second object has none and holds the 'action'
// and 'success' keys a response is read from.
EsObject l_event = new EsObject();
l_event.setString("event", "joined");
l_event.setString("player", "bob");
l_engine.PluginMessageEvent(new PluginMessageEvent { PluginName = "PTC", Parameters = l_event });
EsObject l_response = new EsObject();
l_response.setString("action", "invite");
l_response.setBoolean("success", true);
l_engine.PluginMessageEvent(new PluginMessageEvent { PluginName = "PTY", Parameters = l_response });
l_engine.UserEvictedFromRoomEvent(new UserEvictedFromRoomEvent { RoomId = 7, ZoneId = 3 });

Application.LoadLevel("3_game");
l_object.SendMessage("Update");
// Added after the load, because a load sends OnDestroy, which clears GameController's static.
new GameObject().AddComponent<GameController>();
Console.WriteLine("Server error on " + Application.loadedLevelName);
// Reaches GenericError, which Connect hooked to this engine.
l_engine.GenericErrorResponse(new GenericErrorResponse());
Console.WriteLine("Now on " + Application.loadedLevelName + ", LostConnectionToGame " + UIMenuController.LostConnectionToGame);
