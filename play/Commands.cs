// What a player does to the phone: tap a button, drag a block, press back; and what the start
// program prints of the game on `show`.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// Presses and releases the button as a finger would: its press handlers, a frame, then its
    /// release handlers and its click. Returns why it was refused, or null.
    /// </summary>
    public static string Tap(string name)
    {
        if (!Scenes.buttons.TryGetValue(name, out var entry) || entry.button == null)
        {
            return "no button " + name;
        }
        if (!entry.button.gameObject.activeInHierarchy || Covered(entry.button.transform))
        {
            return name + " is hidden";
        }
        if (!entry.button.enabled)
        {
            return name + " is disabled";
        }
        entry.down?.Invoke();
        Engine.Frame();
        entry.up?.Invoke();
        entry.button.onClick.Invoke();
        return null;
    }

    /// <summary>
    /// The closed covers hide the play screen's buttons; once they move, they take the main screen's
    /// buttons out of view with them.
    /// </summary>
    static bool Covered(Transform button)
    {
        ScreenManager screen = Scenes.screen;
        bool closed = screen.CoverUp.localPosition.y == Scenes.CoverClosedY;
        for (Transform t = button; t != null; t = t.parent)
        {
            if (t == screen.CoverUp || t == screen.CoverDown || t == screen.PlayButtonOutBox)
            {
                return !closed;
            }
            if (t == Scenes.playScreen)
            {
                return closed;
            }
        }
        return false;
    }

    /// <summary>
    /// Touches the board cell at column x row y, slides to column toX and lifts, a frame each.
    /// </summary>
    public static void Drag(int x, int y, int toX)
    {
        Engine.Touch(Camera.main.WorldToScreenPoint(new Vector3(x, y)), true);
        Engine.Frame();
        Engine.Touch(Camera.main.WorldToScreenPoint(new Vector3(toX, y)), true);
        Engine.Frame();
        Engine.Touch(Camera.main.WorldToScreenPoint(new Vector3(toX, y)), false);
        Engine.Frame();
    }

    /// <summary>
    /// The phone's back key, pressed for a frame.
    /// </summary>
    public static void Back()
    {
        Engine.Key(KeyCode.Escape, true);
        Engine.Frame();
        Engine.Key(KeyCode.Escape, false);
        Engine.Frame();
    }

    /// <summary>
    /// The board from row 11 down to row 0, a letter per block (hard blocks marked #, cracked +, bombs
    /// *, the tutorial's lit block !), then the texts, the screen, the state, the camera's size, the open
    /// popups, and while they show the warning, the magnet hint, the rank panel, the rank tier and the
    /// result screen's texts.
    /// </summary>
    public static string Show()
    {
        if (Engine.scene != "Play")
        {
            return "scene " + Engine.scene + "\n";
        }
        var letters = new Dictionary<Transform, char>();
        var text = new StringBuilder();
        for (int y = GameController.gridHeight - 1; y >= 0; y--)
        {
            text.Append(y.ToString().PadLeft(2)).Append(" |");
            for (int x = 0; x < GameController.gridWidth; x++)
            {
                Transform cell = GameController.grid[x, y];
                if (cell == null)
                {
                    text.Append(". ");
                    continue;
                }
                Transform block = cell.parent.parent;
                if (!letters.ContainsKey(block))
                {
                    letters[block] = (char)('a' + letters.Count % 26);
                }
                Tetromino tetromino = block.GetComponent<Tetromino>();
                char mark = block.Find("Tuto_light").gameObject.activeSelf ? '!' : ' ';
                text.Append(letters[block]).Append(tetromino.bomb_block ? '*' : !tetromino.hard_block ? mark : tetromino.hard_block_break_counter > 0 ? '#' : '+');
            }
            text.Append("|\n");
        }
        GameController game = Scenes.game;
        text.Append("score ").Append(game.UI_CurrentScore.text).Append("  best ").Append(game.UI_BestScore.text)
            .Append("  magnets ").Append(game.UI_Magnetic_Item_Btn.Find("ItemCounter").GetComponent<Text>().text).Append('\n');
        text.Append("screen ").Append(Scenes.screen.CURRENT_SCREEN).Append("  state ").Append(game.CURRENT_STATE)
            .Append("  camera ").Append(Camera.main.orthographicSize).Append('\n');
        IEnumerable<string> open = Scenes.popups.PopupObjs.Where(p => p.activeSelf).Select(p => p.name.Substring("Popup_".Length));
        text.Append("popups ").Append(string.Join(" ", open)).Append('\n');
        if (game.UI_WarningArea.activeSelf)
        {
            text.Append("warning\n");
        }
        if (game.UI_Magnetic_Explain.GetComponent<Image>().color.a > 0f)
        {
            text.Append("magnet hint\n");
        }
        if (GameObject.Find("RankPanel") != null)
        {
            text.Append("rank panel\n");
        }
        Transform gongXi = game.UI_CurrentScore.transform.parent.parent.Find("GongXiPanel");
        if (gongXi.gameObject.activeSelf)
        {
            text.Append("rank ").Append(gongXi.Find("Text2").GetComponent<Text>().text).Append('\n');
        }
        foreach (GameObject result in Scenes.screen.ResultObjs.Skip(1).Where(r => r.activeSelf))
        {
            text.Append(result.name);
            foreach (Transform child in result.transform)
            {
                text.Append("  ").Append(child.name).Append(' ').Append(child.GetComponent<Text>().text);
            }
            text.Append('\n');
        }
        return text.ToString();
    }
}
