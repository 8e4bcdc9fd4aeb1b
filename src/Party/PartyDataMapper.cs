/*
 * Converts between party objects and EsObject key-value parameters: a request goes out as its
 * 'action' and 'player' strings. IsPartyEvent tells incoming objects apart by the 'event' key;
 * events are read from 'event' and 'player', responses from 'action' and 'success'.
 */
using Electrotank.Electroserver5.Api;

namespace Branevia.Ballistic.Party
{
    public static class PartyDataMapper
    {
        public static EsObject BuildEsObjectFromPartyRequest(PartyRequest p_request)
        {
            EsObject l_object = new EsObject();
            l_object.setString("action", p_request.Action);
            l_object.setString("player", p_request.PlayerName);
            return l_object;
        }

        public static bool IsPartyEvent(EsObject p_object)
        {
            return p_object.variableExists("event");
        }

        public static PartyEvent BuildPartyEventFromEsObject(EsObject p_object)
        {
            PartyEvent l_event = new PartyEvent();
            // getString on an absent key throws in the EsObject shown, so an event without
            // 'player' fails here.
            l_event.Name       = p_object.getString("event");
            l_event.PlayerName = p_object.getString("player");
            return l_event;
        }

        public static PartyResponse buildPartyResponseFromEsObject(EsObject p_object)
        {
            PartyResponse l_response = new PartyResponse();
            l_response.Action  = p_object.getString("action");
            // getBoolean casts the stored value, so a 'success' stored as a string throws
            // InvalidCastException.
            l_response.Success = p_object.getBoolean("success");
            return l_response;
        }
    }
}
