/*
 * Holds the scene's four game panels and a static reference set in Awake, so other code can start
 * any game through its StarGame method.
 */
using UnityEngine;

public class GameListManager : MonoBehaviour
{
    public static GameListManager nInstace;
    public Game1 nGame1;
    public Game2 nGame2;
    public Game3 nGame3;
    public Game4 nGame4;
    private void Awake()
    {
        nInstace = this;
    }

    public void StarGame1()
    {
        nGame1.StarGame();
    }

    public void StarGame2()
    {
        nGame2.StarGame();
    }

    public void StarGame3()
    {
        nGame3.StarGame();
    }

    public void StarGame4()
    {
        nGame4.StarGame();
    }
}
