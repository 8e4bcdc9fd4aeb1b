/// <summary>
/// Adds nothing to NetworkComponent; NetworkGameServerController attaches one in its Awake.
/// </summary>
public class NetworkClock : NetworkComponent
{
}
