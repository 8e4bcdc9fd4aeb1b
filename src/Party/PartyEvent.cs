/*
 * Party event whose ToString joins Name and PlayerName with a space, for example 'invited alice'.
 */
namespace Branevia.Ballistic.Party
{
    public class PartyEvent
    {
        public string Name;
        public string PlayerName;

        public override string ToString()
        {
            return Name + " " + PlayerName;
        }
    }
}
