using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the obstacle rows that GameController pushes up from under the board. Each block is made
/// at x = its leftmost column and y = -2, two rows under the board, because HurdleRowsUp slides the
/// queued rows up one a push and shows the next one at -1.
/// </summary>
public class Leveling : MonoBehaviour
{
    /// <summary>
    /// The tutorial's rows as (leftmost column, width) pairs of plain blocks, in the order they come
    /// up. The lit block of each stage and its target column depend on them.
    /// </summary>
    static readonly int[][] TutorialRows =
    {
        new[] { 0, 2, 5, 2 },
        new[] { 0, 2, 2, 1, 5, 3 },
        new[] { 0, 2, 2, 2, 6, 2 },
        new[] { 0, 2, 2, 1, 6, 2 },
        new[] { 0, 2, 2, 1, 4, 4 },
        new[] { 0, 2, 2, 2, 6, 2 },
        new[] { 0, 4, 4, 4 },
        new[] { 0, 2, 2, 3, 5, 3 },
        new[] { 0, 1, 1, 4, 5, 3 },
        new[] { 0, 3, 3, 2, 5, 3 },
        new[] { 0, 4, 4, 2, 6, 2 },
        new[] { 0, 2, 2, 2, 5, 3 },
        new[] { 0, 3, 3, 1, 5, 2, 7, 1 },
        new[] { 0, 1, 1, 3, 5, 3 },
    };

    private List<int[]> Tutorial_Rows = new List<int[]>();  //還沒出現的教學列

    /// <summary>
    /// One random row: blocks 1 to 4 wide that do not overlap, at least one block and at least one
    /// empty cell. Hard blocks (1 in 8) come from 100 points, bombs (1 in 10) from 300.
    /// </summary>
    public List<GameObject> LineReturn(int score)
    {
        List<int> _blocks = new List<int>();
        int _filled;
        do
        {
            _blocks.Clear();
            _filled = 0;
            int x = 0;
            while (x < GameController.gridWidth)
            {
                // A gap of one cell a third of the time, otherwise a block that still fits the row.
                if (Random.Range(0, 3) == 0)
                {
                    x++;
                    continue;
                }
                int _width = Random.Range(1, Mathf.Min(4, GameController.gridWidth - x) + 1);
                _blocks.Add(x);
                _blocks.Add(_width);
                _filled += _width;
                x += _width;
            }
        } while (_filled == 0 || _filled == GameController.gridWidth);

        List<GameObject> _row = new List<GameObject>();
        for (int i = 0; i < _blocks.Count; i += 2)
        {
            string _kind = "Block";
            if (score >= 300 && Random.Range(0, 10) == 0)
            {
                _kind = "BombBlock";
            }
            else if (score >= 100 && Random.Range(0, 8) == 0)
            {
                _kind = "HardBlock";
            }
            _row.Add(MakeBlock(_kind, _blocks[i], _blocks[i + 1]));
        }
        return _row;
    }

    public void MakeTutorialBlock()
    {
        Tutorial_Rows = new List<int[]>(TutorialRows);
    }

    public List<GameObject> TutorialLineReturn()
    {
        int[] _blocks = Tutorial_Rows[0];
        Tutorial_Rows.RemoveAt(0);

        List<GameObject> _row = new List<GameObject>();
        for (int i = 0; i < _blocks.Length; i += 2)
        {
            _row.Add(MakeBlock("Block", _blocks[i], _blocks[i + 1]));
        }
        return _row;
    }

    public void ResetTutorial()
    {
        Tutorial_Rows.Clear();
    }

    GameObject MakeBlock(string kind, int x, int width)
    {
        return (GameObject)Instantiate(Resources.Load("Prefabs/" + kind + width, typeof(GameObject)), new Vector3(x, -2f, 0f), Quaternion.identity);
    }
}
