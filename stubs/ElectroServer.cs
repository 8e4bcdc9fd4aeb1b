// Stand-in for the ElectroServer 5 client API and its server, which are not rebuilt: only the members
// that src/ calls. The engine keeps what is sent in Sent, and whatever plays the server (the example,
// a test) invokes its events.
using System;
using System.Collections.Generic;

namespace Electrotank.Electroserver5.Api
{
    public class EsObject
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public void setString(string p_name, string p_value) { m_values[p_name] = p_value; }
        public string getString(string p_name) { return (string)m_values[p_name]; }
        public void setBoolean(string p_name, bool p_value) { m_values[p_name] = p_value; }
        public bool getBoolean(string p_name) { return (bool)m_values[p_name]; }
        public bool variableExists(string p_name) { return m_values.ContainsKey(p_name); }
    }

    public class PluginRequest
    {
        public string PluginName;
        public EsObject Parameters;
        public int RoomId;
        public int ZoneId;
    }

    public class PluginMessageEvent
    {
        public string PluginName;
        public EsObject Parameters;
    }

    public class LeaveRoomEvent
    {
        public int RoomId;
        public int ZoneId;
    }

    public class UserEvictedFromRoomEvent
    {
        public int RoomId;
        public int ZoneId;
    }

    public class JoinRoomEvent
    {
        public int RoomId;
        public int ZoneId;
        public List<string> PluginHandles = new List<string>();
    }

    public class GenericErrorResponse
    {
    }
}

namespace Electrotank.Electroserver5.Core
{
    using Electrotank.Electroserver5.Api;

    public class EsEngine
    {
        public List<PluginRequest> Sent = new List<PluginRequest>();

        public Action<PluginMessageEvent> PluginMessageEvent;
        public Action<GenericErrorResponse> GenericErrorResponse;
        public Action<JoinRoomEvent> JoinRoomEvent;
        public Action<LeaveRoomEvent> LeaveRoomEvent;
        public Action<UserEvictedFromRoomEvent> UserEvictedFromRoomEvent;

        /// <summary>
        /// This only records the request, while the real engine sends it to the server.
        /// </summary>
        public void Send(PluginRequest p_request)
        {
            Sent.Add(p_request);
        }
    }

    public class ElectroServer
    {
        public EsEngine Engine = new EsEngine();
    }
}
