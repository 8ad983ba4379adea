using System.IO;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using ZentaVia.Games.BCB.Asteroids;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a new run of the program would, with its own, empty saved-game file.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "bcb-asteroids-tests.txt");
        File.Delete(PlayerPrefs.FilePath);
        GlobalLogic.Instance = new GlobalLogic();
    }

    protected static List<T> Objects<T>() where T : Component => Engine.Objects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToList();

    protected static T Find<T>() where T : Component => Objects<T>().Single();

    protected static Transform MainCamera => Camera.main.transform;

    protected static AsteroidModel Rock(int type, params Vector3[] parts)
    {
        var rock = AsteroidModel.CreateNew();
        rock.AsteroidType = type;
        rock.Location.Position = parts[0];
        rock.Parts = parts.Select(p => new AsteroidPartModel { Location = new LocationModel { Position = p } }).ToList();
        return rock;
    }

    /// <summary>
    /// A new game with these asteroids, or one far away, as Continue needs one.
    /// </summary>
    protected static GameModel NewGame(params AsteroidModel[] rocks)
    {
        var game = GameModel.CreateNew();
        game.Asteroids.AddRange(rocks.Length > 0 ? rocks : new[] { Rock(0, new Vector3(0, 0, -900)) });
        return game;
    }

    /// <summary>
    /// Saves the game, starts the program anew and opens the game scene through Continue.
    /// </summary>
    protected static GameModel OpenGame(GameModel game)
    {
        game.Save();
        GlobalLogic.Instance = new GlobalLogic();
        Program.Start();
        Program.Play("1 click:ContinueButton");
        Program.Play("1");
        return GlobalLogic.Instance.Game;
    }

    protected static string Display(InfoDisplays display) => Objects<InfoDisplay>().Single(d => d.Display == display).Mesh.text;
}
