/*
 * Covers the main menu and saving. New Game grows a random system behind a progress bar, saves it
 * and switches to GameScene. Continue opens the save only when it holds asteroids. GameModel
 * survives a Save and Load round trip, and CreateAsteroidParts builds a connected cluster of whole
 * grid cells.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using ZentaVia.Games.BCB.Asteroids;

public class MenuTests : GameTest
{
    [Fact]
    public void NewGameGrowsASystemThenSavesItAndOpensTheGameScene()
    {
        Program.Start();
        var menu = Find<SystemController>();
        // With a maximum of 100, the bar width after Play("250") must be partway, between 1 and
        // 50.
        menu.MaxProgressBar = 100;
        Program.Play("1 click:NewGameButton");
        Assert.True(menu.NewGameText.enabled);
        Assert.False(menu.NewGameButton.interactable);
        Assert.False(menu.ContinueButton.interactable);

        Program.Play("250");
        Assert.InRange(menu.ProgressBar.sizeDelta.x, 1, 50);

        // Caps the wait at 100 rounds of Play("100"), so a system that never finishes fails the
        // scene check instead of looping forever.
        for (var i = 0; i < 100 && Engine.SceneName == "MenuScene"; i++)
        {
            Program.Play("100");
        }
        Assert.Equal("GameScene", Engine.SceneName);
        var rocks = GlobalLogic.Instance.Game.Asteroids;
        Assert.NotEmpty(rocks);
        Assert.All(rocks, rock =>
        {
            var at = rock.Location.Position;
            Assert.True(new[] { at.x, at.y, at.z }.All(c => c >= -500 && c <= 500));
            // Every coordinate stays within ±500 but outside ±10, so (200, 5, 300) would fail for
            // its y.
            Assert.True(new[] { at.x, at.y, at.z }.All(c => c < -10 || c > 10));
            Assert.Equal(at, rock.Parts[0].Location.Position);
        });
        // Matching part totals against GameModel.Load shows the grown system was written to the
        // save.
        Assert.Equal(rocks.Sum(r => r.Parts.Count), GameModel.Load().Asteroids.Sum(r => r.Parts.Count));
    }

    [Fact]
    public void ContinueOpensTheSavedGameOnlyWhenItHoldsAsteroids()
    {
        Program.Start();
        Program.Play("1 click:ContinueButton");
        // The save file is empty here, so Continue is disabled and the menu stays open.
        Assert.False(Find<SystemController>().ContinueButton.interactable);
        Assert.Equal("MenuScene", Engine.SceneName);

        NewGame(Rock(3, new Vector3(0, 0, 30))).Save();
        // A fresh GlobalLogic so the restarted program reads the new save rather than state from
        // the first start.
        GlobalLogic.Instance = new GlobalLogic();
        Program.Start();
        Program.Play("1 click:ContinueButton");
        Assert.Equal("GameScene", Engine.SceneName);
        Assert.Equal(3, GlobalLogic.Instance.Game.Asteroids.Single().AsteroidType);
    }

    [Fact]
    public void TheGameThatIsSavedIsTheGameThatLoads()
    {
        var game = NewGame(Rock(2, new Vector3(1, 2, 3), new Vector3(1, 2, 4)));
        game.AddCargo(2, 5);
        game.ShipLocation.Position = new Vector3(7, 8, 9);
        Assert.True(game.Save());

        var loaded = GameModel.Load();
        Assert.Equal(5, loaded.Cargo[2]);
        Assert.Equal(new Vector3(7, 8, 9), loaded.ShipLocation.Position);
        Assert.Equal(new Vector3(1, 2, 4), loaded.Asteroids.Single().Parts[1].Location.Position);
    }

    [Fact]
    public void LoadGivesANewGameWhenNothingReadableIsSaved()
    {
        Assert.Empty(GameModel.Load().Asteroids);
        // Three bytes encoded as Base64 under the "gamedata" key are not a readable game, so Load
        // still returns an empty new game.
        PlayerPrefs.SetString("gamedata", Convert.ToBase64String(new byte[] { 1, 2, 3 }));
        Assert.Empty(GameModel.Load().Asteroids);
    }

    [Fact]
    public void AsteroidPartsAreDistinctWholeCellsJoinedToTheCentreWithinTheBounds()
    {
        Program.Start();
        // A whole-number centre is needed, or no rounded cell could equal its exact position.
        var rock = Rock(4, new Vector3(100, -200, 300));
        var parts = Find<SystemController>().CreateAsteroidParts(rock);
        var cells = parts.Select(p => p.Location.Position).ToList();

        Assert.Equal(rock.Location.Position, cells[0]);
        Assert.Equal(cells.Count, cells.Distinct().Count());
        for (var i = 1; i < cells.Count; i++)
        {
            var cell = cells[i];
            Assert.Equal(new Vector3(MathF.Round(cell.x), MathF.Round(cell.y), MathF.Round(cell.z)), cell);
            // Each cell must lie exactly 1 from some earlier cell, so the list grows one connected
            // cluster outward from the centre.
            Assert.Contains(cells.Take(i), earlier => Vector3.Distance(earlier, cell) == 1);
            var offset = cell - cells[0];
            Assert.True(new[] { offset.x, offset.y, offset.z }.All(c => Math.Abs(c) < 10));
        }
        // The centre part is left out of the hit-point check.
        Assert.All(parts.Skip(1), p => Assert.Equal(40, p.HitPoints));
    }
}
