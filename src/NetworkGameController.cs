/// <summary>
/// Adds nothing to NetworkComponent beyond the Enable and error event it inherits.
/// </summary>
public class NetworkGameController : NetworkComponent
{
}
