/*
 * Holds the live component in a static field from Awake until OnDestroy, and loads the menu level
 * on request.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public static GameController gameController;

    protected void Awake()
    {
        gameController = this;
    }

    void OnDestroy()
    {
        gameController = null;
    }

    public void ReturnToMenu()
    {
        MapLoader.Instance.LoadMenu(true);
    }
}
