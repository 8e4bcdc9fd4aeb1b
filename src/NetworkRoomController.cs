/// <summary>
/// Adds nothing to NetworkComponent beyond what it inherits from it.
/// </summary>
public class NetworkRoomController : NetworkComponent
{
}
