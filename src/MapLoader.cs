using UnityEngine;

public class MapLoader
{
    public static readonly MapLoader Instance = new MapLoader();

    // No caller shows what the flag means, so it has no branch.
    public void LoadMenu(bool p_flag)
    {
        Application.LoadLevel("1_menu");
    }
}
