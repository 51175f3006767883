using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public static MenuManager instance;
    /// <summary>
    /// True while a game is played, false in the menus.
    /// </summary>
    public static bool isGame;

    public GameObject guiCamera;

    void Awake()
    {
        instance = this;
    }
}
