using UnityEngine;

/// <summary>
/// The menu; LostConnectionToGame tells it that the player was sent back after a lost connection.
/// </summary>
public class UIMenuController : MonoBehaviour
{
    public static bool LostConnectionToGame;
}
