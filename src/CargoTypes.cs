/*
 * Lists seven cargo kinds as plain enum values, Mineral1 through Mineral7.
 */
namespace ZentaVia.Games.BCB.Asteroids
{
    public enum CargoTypes
    {
        Mineral1,
        Mineral2,
        Mineral3,
        Mineral4,
        Mineral5,
        Mineral6,
        Mineral7
    }
}
