/*
 * Relays party traffic to listeners through three events; HandleEvent, HandleResponse and
 * DroppedFromRoom raise them and do nothing when no listener is attached. The instance used is the
 * shared one from Singleton<PartyServices>, and since it is no component, level loads leave its
 * subscribers in place.
 */
namespace Branevia.Ballistic.Party
{
    public delegate void OnPartyEvent(PartyEvent evt);
    public delegate void OnPartyResponse(PartyResponse response);
    public delegate void OnDroppedFromRoom();

    public class PartyServices
    {
        public event OnPartyEvent      onPartyEvent;
        public event OnPartyResponse   onPartyResponse;
        public event OnDroppedFromRoom onDroppedFromRoom;

        public void HandleEvent(PartyEvent p_event)
        {
            if (onPartyEvent != null) { onPartyEvent(p_event); }
        }

        public void HandleResponse(PartyResponse p_response)
        {
            if (onPartyResponse != null) { onPartyResponse(p_response); }
        }

        public void DroppedFromRoom()
        {
            if (onDroppedFromRoom != null) { onDroppedFromRoom(); }
        }
    }
}
