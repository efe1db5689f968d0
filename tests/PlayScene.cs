using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Loads the Play scene through the start program's scene code on a new phone: a fresh PlayerPrefs
/// file, seeded Random and an empty board. Frames run in game time without sleeping.
/// </summary>
public abstract class PlayScene : IDisposable
{
    protected PlayScene()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt"));
        // What Entity reads from empty PlayerPrefs at the program's start.
        foreach (FieldInfo field in typeof(Entity).GetFields().Where(f => f.FieldType == typeof(int)))
        {
            field.SetValue(null, 0);
        }
        Entity.IsSoundSave = .5f;
        Random.InitState(1);
        Array.Clear(GameController.grid);
        Engine.errors.Clear();
        Scenes.Register();
        Load("Play");
    }

    public void Dispose()
    {
        Assert.Empty(Engine.errors);
    }

    protected static GameController Game => Scenes.game;

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Frame();
        Engine.Frame();
    }

    protected static void Run(float seconds) => Engine.Run(seconds);

    protected static void Tap(string name) => Assert.Null(Commands.Tap(name));

    protected static GameObject Popup(POP_EVENT_TYPE type) => Scenes.popups.PopupObjs[(int)type];

    protected static Transform BlockAt(int x, int y) => GameController.grid[x, y].parent.parent;

    /// <summary>
    /// Starts a normal game as a returning player who has seen the tutorial and the magnet notice.
    /// </summary>
    protected static void StartGame()
    {
        Entity.IsTutorial = 100;
        Entity.IsItemMagneticAble = 10;
        Tap("BtnStart");
        Run(3f);
    }

    /// <summary>
    /// A move that ends the game: a block left in row 9.
    /// </summary>
    protected static void Lose()
    {
        Board(new[] { ".mm....." }.Concat(Enumerable.Repeat("ab......", 9)).ToArray());
        Commands.Drag(1, 9, 0);
        Run(2.5f);
    }

    protected static void SetPrivate(string field, object value)
    {
        typeof(GameController).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game, value);
    }

    /// <summary>
    /// Puts these rows on the board, top row first, with no rows queued under it, and lets the player
    /// move. A run of one character is one block: a-z plain, A-Z hard, 0-9 bomb.
    /// </summary>
    protected static void Board(params string[] rows)
    {
        var queue = (List<List<GameObject>>)typeof(GameController).GetField("HurdleList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Game);
        queue.SelectMany(row => row).ToList().ForEach(Object.Destroy);
        queue.Clear();
        for (int y = 0; y < GameController.gridHeight; y++)
        {
            for (int x = 0; x < GameController.gridWidth; x++)
            {
                if (GameController.grid[x, y] != null)
                {
                    Object.Destroy(BlockAt(x, y).gameObject);
                }
                GameController.grid[x, y] = null;
            }
        }
        for (int r = 0; r < rows.Length; r++)
        {
            for (int x = 0, width; x < rows[r].Length; x += width)
            {
                char c = rows[r][x];
                for (width = 1; x + width < rows[r].Length && rows[r][x + width] == c; width++)
                {
                }
                if (c != '.')
                {
                    string kind = char.IsUpper(c) ? "HardBlock" : char.IsDigit(c) ? "BombBlock" : "Block";
                    GameObject block = (GameObject)Object.Instantiate(Resources.Load("Prefabs/" + kind + width, typeof(GameObject)), new Vector3(x, rows.Length - 1 - r), Quaternion.identity);
                    foreach (Transform cell in block.transform.Find("Blocks"))
                    {
                        GameController.grid[(int)cell.position.x, rows.Length - 1 - r] = cell;
                    }
                }
            }
        }
        Engine.Frame();
        Game.CURRENT_STATE = GAME_EVENT_TYPE.PLAY;
    }

    /// <summary>
    /// The lowest rows of the board, top row first: # plain, H hard, h cracked, * bomb, . empty.
    /// </summary>
    protected static string[] Rows(int count)
    {
        return Enumerable.Range(0, count).Select(r => string.Concat(Enumerable.Range(0, GameController.gridWidth).Select(x =>
        {
            Transform cell = GameController.grid[x, count - 1 - r];
            Tetromino block = cell == null ? null : cell.parent.parent.GetComponent<Tetromino>();
            return block == null ? '.' : block.bomb_block ? '*' : !block.hard_block ? '#' : block.hard_block_break_counter > 0 ? 'H' : 'h';
        }))).ToArray();
    }
}
