/*
 * Names two game states; SystemController.Start sets the game to Loading.
 */
namespace ZentaVia.Games.BCB.Asteroids
{
    public enum GameStates
    {
        Loading,
        Active
    }
}
