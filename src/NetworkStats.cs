/// <summary>
/// Adds nothing to NetworkComponent; its behaviour is all inherited.
/// </summary>
public class NetworkStats : NetworkComponent
{
}
