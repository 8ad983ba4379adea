/*
 * Drives the game scene opened through Continue from a hand-built save. The tests cover asteroids
 * appearing in stages while the system loads, hiding parts beyond 500, ship movement and mouse
 * turning, laser mining into the hold, collisions, item selection with the scroll wheel, the HUD,
 * and periodic saving. Each test goes through OpenGame, so the scene is built from the saved file,
 * and checks both scene objects and the live GameModel.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ZentaVia.Games.BCB.Asteroids;

public class GameSceneTests : GameTest
{
    [Fact]
    public void AsteroidsAppearOneEveryTenthOfASecondWhileTheSystemLoads()
    {
        // Three rocks, the first with two parts, so four Asteroid parts are expected once loading
        // finishes.
        var game = OpenGame(NewGame(Rock(0, new Vector3(0, 0, 50), new Vector3(0, 0, 51)), Rock(1, new Vector3(0, 0, -50)), Rock(2, new Vector3(50, 0, 0))));
        Assert.Equal(GameStates.Loading, game.State);
        Assert.Equal("system loading...", Display(InfoDisplays.SystemLoading));
        Assert.Single(Objects<AsteroidGenerator>());

        // One generator exists right after opening and a second after Play("5"); all three rocks
        // and the Active state come only after the further 15.
        Program.Play("5");
        Assert.Equal(2, Objects<AsteroidGenerator>().Count);
        Program.Play("15");
        Assert.Equal(GameStates.Active, game.State);
        Assert.Equal("", Display(InfoDisplays.SystemLoading));
        var parts = Objects<Asteroid>();
        Assert.Equal(4, parts.Count);
        Assert.All(parts, p => Assert.Equal(p.ParentModel.AsteroidType, p.AsteroidType));
        // A part keeps its own saved position rather than its rock's centre.
        Assert.Equal(new Vector3(0, 0, 51), parts.Single(p => p.Model == game.Asteroids[0].Parts[1]).transform.position);
    }

    [Fact]
    public void PartsShowWithin500AsteroidsTurnAndRemoveTakesOneOut()
    {
        // At z 499 this rock is inside 500 of the camera at the origin, and the other at -501 is
        // just outside, so only its part stays inactive.
        var near = Rock(0, new Vector3(0, 0, 499), new Vector3(0, 0, 498));
        // The rock's Rotation.Position acts as its turn: the y angle grows by exactly 10 over the
        // following Play("50").
        near.Rotation.Position = new Vector3(0, 10, 0);
        var game = OpenGame(NewGame(near, Rock(1, new Vector3(0, 0, -501))));
        Program.Play("10");
        var parts = Objects<Asteroid>();
        Assert.All(parts.Where(p => p.AsteroidType == 0), p => Assert.True(p.gameObject.activeInHierarchy));
        Assert.False(parts.Single(p => p.AsteroidType == 1).gameObject.activeInHierarchy);

        var rock = Objects<AsteroidGenerator>().Single(a => a.Model.AsteroidType == 0);
        var turned = rock.transform.rotation.eulerAngles.y;
        Program.Play("50");
        Assert.Equal(turned + 10, rock.transform.rotation.eulerAngles.y, 1);

        // The removal assertions below show that neither the exploded part nor the removed
        // generator leaves anything of type 0 in the model or the scene.
        parts.First(p => p.AsteroidType == 0).Explode(false);
        Program.Play("1");
        rock.Remove();
        Program.Play("1");
        Assert.Equal(1, game.Asteroids.Single().AsteroidType);
        Assert.Equal(1, Objects<Asteroid>().Single().AsteroidType);
        Assert.Single(Objects<AsteroidGenerator>());
    }

    [Fact]
    public void TheShipFliesWithTheKeysTurnsWithTheMouseAndIsKeptInTheGame()
    {
        var saved = NewGame();
        saved.ShipLocation.Position = new Vector3(5, 0, 0);
        var game = OpenGame(saved);
        Assert.Equal(new Vector3(5, 0, 0), MainCamera.position);
        Program.Play("10");

        // The camera starts at z 0, so the z it reaches after holding W is the distance flown.
        Program.Play("25 W");
        var walked = MainCamera.position.z;
        Assert.True(walked > 1);
        // The idle stretch lets the ship come to rest, so the next run starts from zero speed.
        Program.Play("200");
        var halted = MainCamera.position;
        Program.Play("25 W LeftShift");
        // The same 25 steps with LeftShift must cover exactly four times the plain distance.
        Assert.Equal(4 * walked, MainCamera.position.z - halted.z, 2);

        // 200 × 0.45 = 90, and Vector3.right is a quarter turn from the starting +z heading.
        Program.Play("200 MouseX=0.45");
        Assert.True(Vector3.Distance(Vector3.right, MainCamera.forward) < 1e-3f);
        Assert.Equal(MainCamera.position, game.ShipLocation.Position);
        Assert.Equal(MainCamera.rotation.eulerAngles, game.ShipRotation.Position);

        // Escape frees the cursor and stops the ship answering W; Mouse0 locks the cursor again.
        Program.Play("1 Escape");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        var freed = MainCamera.position;
        Program.Play("25 W");
        Assert.Equal(freed, MainCamera.position);
        Program.Play("1 Mouse0");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void TheLaserMinesThePartAheadIntoTheHoldNoSoonerThanFireRate()
    {
        var game = OpenGame(NewGame(Rock(3, new Vector3(0, 0, 10), new Vector3(0, 0, 11))));
        // No laser comes from this click; after Play("100"), two clicks one after the other still
        // give a single laser, which is the fire-rate limit.
        Program.Play("1 Mouse0");
        Assert.Empty(Objects<MiningLaser>());
        Program.Play("100");
        Program.Play("1 Mouse0");
        Program.Play("1 Mouse0");
        Assert.Single(Objects<MiningLaser>());

        Program.Play("30");
        // Mining adds 5 of the part's type and removes the nearer part at z 10, leaving the one at
        // 11; the single DestroyOverTime object is gone after another 50.
        Assert.Equal(5, game.Cargo[3]);
        Assert.Equal(new Vector3(0, 0, 11), game.Asteroids.Single().Parts.Single().Location.Position);
        Assert.Single(Objects<Asteroid>());
        Assert.Empty(Objects<MiningLaser>());
        Assert.Single(Objects<DestroyOverTime>());
        Program.Play("50");
        Assert.Empty(Objects<DestroyOverTime>());
    }

    [Fact]
    public void ALaserThatHitsNothingIsGonePast20FromTheCamera()
    {
        OpenGame(NewGame());
        Program.Play("100");
        Program.Play("1 Mouse0");
        Program.Play("20");
        // After 20 steps the missed shot is still within 20 of the camera; 10 steps later it has
        // been removed.
        Assert.True(Vector3.Distance(MainCamera.position, Find<MiningLaser>().transform.position) < 20);
        Program.Play("10");
        Assert.Empty(Objects<MiningLaser>());
    }

    [Fact]
    public void FlyingIntoAPartBouncesTheShipAndExplodesThePartWithoutCargo()
    {
        // The part at z 3 is close enough to hit at once; the ship ends up behind its start and
        // the part at 20 survives.
        var game = OpenGame(NewGame(Rock(5, new Vector3(0, 0, 3), new Vector3(0, 0, 20))));
        Program.Play("10");
        Program.Play("20 W");
        Program.Play("50");
        Assert.True(MainCamera.position.z < 0);
        Assert.Equal(new Vector3(0, 0, 20), game.Asteroids.Single().Parts.Single().Location.Position);
        // The part explodes, yet the hold stays empty.
        Assert.Empty(game.Cargo);
    }

    [Fact]
    public void TheScrollWheelSelectsAnItemFrom0To9WithAGreenBorder()
    {
        var game = OpenGame(NewGame());
        // Three steps of Scroll=1 move the selection to 3; twenty more stop at 9, and twenty of
        // Scroll=-1 stop at 0, so the index stays between 0 and 9.
        Program.Play("3 Scroll=1");
        Assert.Equal(3, game.SelectedItemIndex);
        Assert.Equal(new[] { 3 }, Find<GameController>().ItemBorders.Select((b, i) => (b, i)).Where(x => x.b.color == Color.green).Select(x => x.i));
        Assert.All(Find<GameController>().ItemBorders.Where((b, i) => i != 3), b => Assert.Equal(Color.white, b.color));
        Program.Play("20 Scroll=1");
        Assert.Equal(9, game.SelectedItemIndex);
        Program.Play("20 Scroll=-1");
        Assert.Equal(0, game.SelectedItemIndex);
    }

    [Fact]
    public void TheHudShowsHowFullTheHoldIsAndWhereTheCameraIs()
    {
        var saved = NewGame();
        saved.AddCargo(0, 5);
        saved.ShipLocation.Position = new Vector3(1, 2, 3);
        OpenGame(saved);
        // 5 units show as 20.00 %, which fits a hold of 25.
        Assert.Equal("20.00 %", Display(InfoDisplays.PercentCargoHold));
        // With no turn yet, the heading is the default forward (0, 0, 1).
        Assert.Equal("LOC: (1.00, 2.00, 3.00)\r\nHEAD:(0.00, 0.00, 1.00)\r\nBASE:", Display(InfoDisplays.Location));
    }

    [Fact]
    public void TheGameIsSavedEvery5SecondsForContinueToFind()
    {
        var game = OpenGame(NewGame(Rock(6, new Vector3(0, 0, -30), new Vector3(0, 0, -31))));
        game.AddCargo(6, 5);
        Program.Play("25 W");
        Program.Play("200");
        // Cargo added after opening is not in the save yet.
        Assert.Empty(GameModel.Load().Cargo);
        // After these further 60 steps the periodic save has run.
        Program.Play("60");
        var ship = MainCamera.position;

        // A fresh GlobalLogic so the restarted program reads everything from the save file.
        GlobalLogic.Instance = new GlobalLogic();
        Program.Start();
        Program.Play("1 click:ContinueButton");
        Program.Play("1");
        Assert.Equal(ship, MainCamera.position);
        Assert.Equal(5, GlobalLogic.Instance.Game.Cargo[6]);
        Assert.Equal(2, Objects<Asteroid>().Count);
    }

    [Fact]
    public void AddCargoAddsByTypeAndClampsAtMaxCargo()
    {
        var game = GameModel.CreateNew();
        game.AddCargo(1, 5);
        game.AddCargo(1, 5);
        game.AddCargo(2, 5);
        Assert.Equal(10, game.Cargo[1]);
        // 15 units are already held, so a request for 20 adds only 10 and fills the hold of 25;
        // the next AddCargo therefore leaves type 1 at 10.
        game.AddCargo(3, 20);
        Assert.Equal(10, game.Cargo[3]);
        game.AddCargo(1, 5);
        Assert.Equal(10, game.Cargo[1]);
        Assert.Equal(100, game.PercentCargoFull);
    }
}
