/*
 * Names three kinds of information display as plain enum values.
 */
namespace ZentaVia.Games.BCB.Asteroids
{
    public enum InfoDisplays
    {
        PercentCargoHold,
        Location,
        SystemLoading
    }
}
