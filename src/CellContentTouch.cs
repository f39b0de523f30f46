/*
 * Forwards mouse input from a cell layer to the candy in the same cell, so pressing on a layer
 * acts on the candy underneath. On press, the input lock is checked and gameLogic.CustomTouch gets
 * the first chance to handle the touch.
 */
using UnityEngine;

public class CellContentTouch : MonoBehaviour {

    private CellContent cellContent;

    private bool choosen;

    private bool selected;

    private int sx;
    private int sy;
    private Vector3 originPosition;

    private void Start () {
        cellContent = GetComponent<CellContent>();
    }

    internal void OnMouseDown ()
    {
        if (The.gameLogic.IsInputLocked())
        {
            return;
        }
        if (!The.gameLogic.CustomTouch (cellContent)) {
            if (cellContent.cell.candy != null) cellContent.cell.candy.SendMessage ("OnMouseDown");
        }
    }

    /// <summary>
    /// Release and drag are forwarded without checking the input lock.
    /// </summary>
    internal void OnMouseUp () {
        if (cellContent.cell.candy != null) cellContent.cell.candy.SendMessage ("OnMouseUp");
    }

    internal void OnMouseDrag () {
        if (cellContent.cell.candy != null) cellContent.cell.candy.SendMessage ("OnMouseDrag");
    }
}
