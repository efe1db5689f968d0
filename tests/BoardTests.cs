/*
 * Checks the board using the notation these tests share. In a Board layout, rows run top first, a
 * letter marks each cell of a block and '.' a free cell. Rows reads the lowest rows back, top
 * first, with '#' for a filled cell. Commands.Drag moves the block at a column and row toward a
 * target column. The tests cover the random rows that LineReturn builds for a score, sliding over
 * free cells only, and the warning for a stack that reaches row 8.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BoardTests : PlayScene
{
    [Fact]
    public void RandomRowsFitTheBoardAndHardBlocksAndBombsComeWithTheScore()
    {
        // 99 and 100 straddle the score where hard blocks begin, and 100 and 300 the one where
        // bombs begin. With 300 rows per score, each allowed kind gets many chances to appear.
        foreach (int score in new[] { 99, 100, 300 })
        {
            var kinds = new HashSet<string>();
            for (int i = 0; i < 300; i++)
            {
                var cells = new bool[GameController.gridWidth];
                List<GameObject> row = Game.Level.LineReturn(score);
                Assert.NotEmpty(row);
                foreach (GameObject block in row)
                {
                    Tetromino tetromino = block.GetComponent<Tetromino>();
                    Assert.InRange(tetromino.block_type, 1, 4);
                    Assert.Equal(-2f, block.transform.position.y);
                    foreach (Transform cell in block.transform.Find("Blocks"))
                    {
                        // Using the x position as an index fails the test for a cell off the
                        // board, and a cell seen twice means two blocks overlap.
                        Assert.False(cells[(int)cell.position.x]);
                        cells[(int)cell.position.x] = true;
                    }
                    kinds.Add(tetromino.bomb_block ? "bomb" : tetromino.hard_block ? "hard" : "plain");
                    Object.Destroy(block);
                }
                // Every generated row leaves at least one cell free.
                Assert.Contains(false, cells);
            }
            Assert.Equal(score >= 100, kinds.Contains("hard"));
            Assert.Equal(score >= 300, kinds.Contains("bomb"));
        }
    }

    [Fact]
    public void BlocksSlideOnlyOverFreeCellsAndADropInPlaceChangesNothing()
    {
        Board("a..bb...",
              "cccddd.e");
        // a slides right from column 0 until b at column 3 stops it, so it ends at 2. Then b
        // slides from columns 3–4 to 6–7, the last free pair.
        Commands.Drag(0, 1, 7);
        Run(2f);
        Commands.Drag(3, 1, 7);
        Run(2f);
        Assert.Equal(new[] { "..#...##", "######.#" }, Rows(2));

        // Dropping a on its own column 2 is no move: the state is still PLAY at once, and the rows
        // are unchanged after the wait.
        Commands.Drag(2, 1, 2);
        Assert.Equal(GAME_EVENT_TYPE.PLAY, Game.CURRENT_STATE);
        Run(2f);
        Assert.Equal(new[] { "..#...##", "######.#" }, Rows(2));
    }

    [Fact]
    public void WarningShowsWhileRowEightHoldsABlock()
    {
        // There are nine rows, listed top first, so the a at column 0 of the first one sits in row
        // 8. The move in the bottom row only has to end a turn while that row is still filled.
        Board(Enumerable.Repeat("a.......", 8).Append("a.....bb").ToArray());
        Commands.Drag(6, 0, 3);
        Run(2f);
        Assert.True(Game.UI_WarningArea.activeSelf);
        Assert.Equal(GAME_EVENT_TYPE.PLAY, Game.CURRENT_STATE);
    }
}
