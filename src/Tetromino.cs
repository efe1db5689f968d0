using UnityEngine;

/// <summary>
/// Sits on the root of every block. block_type is the width in cells (1 to 4).
/// </summary>
public class Tetromino : MonoBehaviour
{
    public int block_type = 1;
    public bool bomb_block;
    public bool hard_block;
    /// <summary>
    /// How many clears a hard block survives by cracking.
    /// </summary>
    public int hard_block_break_counter;

    /// <summary>
    /// A burnt bomb stays until its fire has shown, the length of its 0.5 second fade.
    /// </summary>
    public void AfterDestroy()
    {
        Destroy(gameObject, 0.5f);
    }
}
