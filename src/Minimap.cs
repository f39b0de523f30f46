using System.Text;
using UnityEngine;

/// <summary>
/// The level preview on the difficulty selector. There is no renderer to draw tiles with, so the
/// board is drawn as text: one character a cell, 'o' where a cell is in play, '.' where not,
/// top row first.
/// </summary>
public class Minimap : MonoBehaviour
{
    public UILabel preview;

    LevelConfig level;

    public void SetLevelConfig(LevelConfig newLevel)
    {
        level = newLevel;
        StringBuilder text = new StringBuilder();
        for (int row = 0; row < level.numberOfRows; row++)
        {
            if (row > 0)
            {
                text.Append('\n');
            }
            for (int column = 0; column < level.numberOfColumns; column++)
            {
                text.Append(level.IsCellAvalable(column, row) ? 'o' : '.');
            }
        }
        preview.text = text.ToString();
    }
}
