namespace Branevia.Ballistic.Party
{
    public class PartyRequest
    {
        public string Action;
        /// <summary>The player the request acts on.</summary>
        public string PlayerName;
    }
}
