/*
 * Checks the magnet item on a two-row board. With no magnets, a tap only shows the explanation and
 * the button animation, and every block stays. After one magnet is granted the counter reads 2,
 * and a tap spends one, removes five of the seven blocks and returns to play with rows refilled.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MagnetTests : PlayScene
{
    [Fact]
    public void MagnetPullsOffUpToFiveBlocksOnlyWhenThereAreMagnets()
    {
        StartGame();
        // Each run of one letter is one block, and the first string is row 1. So the top row holds
        // one-wide blocks at x 0, 2 and 4, and the bottom row holds two-wide blocks at x 0, 2, 4
        // and 6, giving the seven on the next line.
        Board("a.b.c...",
              "ddeeffgg");
        Transform[] blocks = { BlockAt(0, 1), BlockAt(2, 1), BlockAt(4, 1), BlockAt(0, 0), BlockAt(2, 0), BlockAt(4, 0), BlockAt(6, 0) };
        Text counter = Game.UI_Magnetic_Item_Btn.Find("ItemCounter").GetComponent<Text>();

        Tap("BtnItemMagnetic");
        Run(0.5f);
        Assert.Equal(1f, Game.UI_Magnetic_Explain.GetComponent<Image>().color.a);
        Assert.Equal("BtnItemMagetic", Game.UI_Magnetic_Item_Btn.GetComponent<Animator>().state);
        // Unity's overloaded == makes a destroyed block compare equal to null, so this shows none
        // was removed.
        Assert.All(blocks, block => Assert.True(block != null));

        Game.Item_Get_Magnetic();
        Run(3f);
        Assert.Equal("2", counter.text);

        Tap("BtnItemMagnetic");
        // The blocks taken are picked by an unseeded shuffle: wait for the move to resolve.
        for (float time = 0f; Game.CURRENT_STATE != GAME_EVENT_TYPE.PLAY && time < 20f; time += 0.5f)
        {
            Run(0.5f);
        }
        Assert.Equal("1", counter.text);
        // Five of the seven tracked blocks now compare equal to null.
        Assert.Equal(5, blocks.Count(block => block == null));
        Assert.Equal(GAME_EVENT_TYPE.PLAY, Game.CURRENT_STATE);
        Assert.All(Rows(2), row => Assert.Contains('#', row));
    }
}
