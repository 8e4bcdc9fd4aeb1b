/// <summary>
/// One parameterless Enable method, implemented by NetworkComponent and so by each of its
/// subclasses.
/// </summary>
public interface INetworkComponent
{
    void Enable();
}
