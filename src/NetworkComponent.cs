/*
 * Base component: Enable does nothing unless overridden, and subclasses fire onNetworkError
 * through RaiseNetworkError, which skips the call when nothing is subscribed.
 */
using UnityEngine;

public delegate void OnNetworkError(NetworkErrorEvent evt);

public class NetworkErrorEvent
{
}

public class NetworkComponent : MonoBehaviour, INetworkComponent
{
    public event OnNetworkError onNetworkError;

    public virtual void Enable()
    {
    }

    protected void RaiseNetworkError(NetworkErrorEvent evt)
    {
        if (onNetworkError != null) { onNetworkError(evt); }
    }
}
