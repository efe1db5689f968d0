/*
 * Checks what clearing a full row does, using the same layouts, where the hard block is written A
 * and bombs as digits. Expected scores add up each clear's block widths times the combo count at
 * that clear. The tests cover a hard block cracking before it clears, bombs throwing their
 * neighbours and chaining, cascades with their combo display, a move without a clear ending the
 * combo, and the magnets given at combos 5, 15 and 30.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ClearTests : PlayScene
{
    [Fact]
    public void HardBlockCracksOnceThenClearsTheNextTime()
    {
        Board(".f......",
              ".Addddee",
              ".bbbbccc");
        Transform hard = BlockAt(1, 1);
        // A moves to column 0 and falls into the bottom row, which fills it. b and c clear, while
        // A only cracks and stays, read back as h.
        Commands.Drag(1, 1, 0);
        Run(0.45f);
        Assert.Equal("h.......", Rows(1)[0]);
        Assert.Equal("HardBlockCracked0", hard.Find("BlockImage").GetComponent<SpriteRenderer>().sprite.name);

        Run(3f);
        Assert.NotNull(hard.GetComponent<Rigidbody2D>());
        // The first clear is at combo 1: b and c give 4+3 = 7 and the cracked block gives nothing.
        // The second clear, at combo 2, takes h, f, d and e for (1+1+4+2)×2 = 16, so 23 in all.
        Assert.Equal((4 + 3) + (1 + 1 + 4 + 2) * 2, Game.CurrentScore);
    }

    [Fact]
    public void BombThrowsItsNeighboursChainsThroughBombsAndShakesTheCamera()
    {
        Board("...w....",
              "..y2z.m.",
              "aaa1bbb.");
        Transform bomb = BlockAt(3, 0), chained = BlockAt(3, 1);
        Transform[] thrown = { BlockAt(3, 2), BlockAt(2, 1), BlockAt(4, 1) };
        // m moves to column 7 and drops into the bottom row, filling it, so the bomb 1 goes off.
        // The 2 above it is a bomb too and goes with it, while w, y and z around the 2 are thrown.
        Commands.Drag(6, 1, 7);
        Run(2.5f);

        // Destroyed objects compare equal to null, so this checks that both bombs are gone.
        Assert.True(bomb == null && chained == null);
        Assert.All(thrown, block => Assert.NotNull(block.GetComponent<Rigidbody2D>()));
        Assert.Equal("CameraShake", Game.camera_animator.state);
        Assert.Equal((3 + 3 + 1) + (1 + 1 + 1), Game.CurrentScore);
    }

    [Fact]
    public void CascadeShowsTheComboPlaysItsSoundAndScoresWidthTimesCombo()
    {
        Board("x......y",
              "c.dddeee",
              "aaaabbb.");
        // x moves to column 1 and fills the middle row, scoring 1+1+3+3 = 8 at combo 1. With that
        // row gone, y falls to column 7 of the bottom row and fills it, scoring (4+3+1)×2 = 16 at
        // combo 2, so 24 in all.
        Commands.Drag(0, 2, 1);
        Run(1.2f);
        Assert.True(Game.UI_ComboBox.gameObject.activeSelf);
        Assert.Equal("ComboText0", Game.UI_ComboBox.Find("TextEffect").GetComponent<Image>().sprite.name);
        Assert.Contains("Combo0", SoundManager.Instance.GetComponent<AudioSource>().played.Select(c => c.name));
        Assert.Equal("ComboNumber1", GameObject.Find("Number").GetComponent<SpriteRenderer>().sprite.name);
        Run(2f);
        Assert.Equal((1 + 1 + 3 + 3) + (4 + 3 + 1) * 2, Game.CurrentScore);
    }

    [Fact]
    public void AMoveThatClearsNothingEndsTheCombo()
    {
        Board("dddd....",
              "eeee....",
              "cccc.m..",
              "aaaa.bbb");
        // m drops into column 4 of the bottom row and fills it, scoring 8 at combo 1. The rows
        // above then fall one.
        Commands.Drag(5, 1, 4);
        Run(2f);
        // This moves d one column right, which fills no row and so ends the combo.
        Commands.Drag(0, 2, 1);
        Run(2f);
        // d moves to columns 4–7 and falls beside c in the bottom row. That clear scores 8 at
        // combo 1 again, not 16.
        Commands.Drag(1, 2, 4);
        Run(0.8f);
        Assert.Equal(8 + 8, Game.CurrentScore);
    }

    [Fact]
    public void CombosOfFiveFifteenAndThirtyGiveOneTwoAndThreeMagnets()
    {
        Board(".....mno",
              "aaaa.bbb",
              "cccc.ddd",
              "eeee.fff",
              "gggg.hhh");
        foreach (var (combo, x, y, magnets) in new[] { (4, 5, 4, "1"), (14, 6, 3, "3"), (29, 7, 2, "6") })
        {
            // Presetting the private counter to 4, 14 and 29 makes each drag's clear the 5th, 15th
            // and 30th of a combo. The magnet count adds up: 1, then 1+2 = 3, then 3+3 = 6.
            SetPrivate("ComboCounter", combo);
            // Each of m, n and o falls into column 4 and fills the bottom row. The rows above then
            // drop one, so the next block's row is one lower.
            Commands.Drag(x, y, 4);
            Run(5f);
            Assert.Equal(magnets, Game.UI_Magnetic_Item_Btn.Find("ItemCounter").GetComponent<Text>().text);
        }
    }
}
