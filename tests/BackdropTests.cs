/*
 * Checks the menu backdrop: the asteroid belt lays out differently named rocks on a grid with
 * random gaps, each rock spins, and the menu camera orbits the belt centre while drawing closer
 * and keeping it in view.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZentaVia.Games.BCB.Asteroids;

public class BackdropTests : GameTest
{
    [Fact]
    public void TheBeltReleasesRandomAsteroidsOnAGridOfRandomSteps()
    {
        Program.Start();
        var rocks = Objects<RealisticAsteroid>().Select(r => r.transform).ToList();
        Assert.True(rocks.Select(r => r.gameObject.name).Distinct().Count() > 1);
        Assert.Contains(rocks, r => r.position == new Vector3(-5, -5, -5));
        Assert.All(rocks, r => Assert.True(r.position.x < 6 && r.position.y < 6 && r.position.z < 16));
        // Each (x, y) column is read in the order the objects are listed, so z[0] must be the
        // column's start at -5 and each later rock lies 3 to 5 further along z: -5, -1, 3 passes,
        // while -5, -3 fails.
        foreach (var row in rocks.GroupBy(r => (r.position.x, r.position.y)))
        {
            var z = row.Select(r => r.position.z).ToList();
            Assert.Equal(-5, z[0]);
            Assert.All(z.Zip(z.Skip(1), (a, b) => b - a), step => Assert.InRange(step, 3, 5));
        }
    }

    [Fact]
    public void EachRealisticAsteroidTurnsEveryFrame()
    {
        Program.Start();
        var rock = Objects<RealisticAsteroid>()[0].transform;
        var before = rock.rotation.eulerAngles;
        Program.Play("1");
        Assert.NotEqual(before, rock.rotation.eulerAngles);
    }

    [Fact]
    public void TheMenuCameraCirclesTheBeltWhileClosingIn()
    {
        Program.Start();
        var centre = Find<AsteroidBelt>().transform.position;
        var from = MainCamera.position - centre;
        Assert.Equal(200, from.magnitude, 1);

        Program.Play("50");
        var to = MainCamera.position - centre;
        // The distance drops from 200 to 199.5 over this run, so the orbit tightens by half a
        // unit.
        Assert.Equal(199.5, to.magnitude, 1);
        // Atan2(z, x) gives the horizontal bearing around the belt centre; adding 360 before the
        // modulo wraps a negative difference, so -280 becomes 80.
        var turned = System.MathF.Atan2(from.z, from.x) - System.MathF.Atan2(to.z, to.x);
        Assert.Equal(80, (turned * 180 / System.MathF.PI + 360) % 360, 1);
    }

    [Fact]
    public void TheMenuCameraFacesTheBelt()
    {
        Program.Start();
        Program.Play("30");
        var heading = (Find<AsteroidBelt>().transform.position - MainCamera.position).normalized;
        Assert.True(Vector3.Distance(heading, MainCamera.forward) < 1e-3f);
    }
}
