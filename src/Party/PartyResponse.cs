/*
 * Party reply whose ToString appends ' succeeded' or ' failed' to Action, for example 'kick
 * succeeded'.
 */
namespace Branevia.Ballistic.Party
{
    public class PartyResponse
    {
        public string Action;
        public bool   Success;

        public override string ToString()
        {
            return Action + (Success ? " succeeded" : " failed");
        }
    }
}
