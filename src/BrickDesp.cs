using UnityEngine;

/// <summary>
/// One run of cells in a board row: a brick of size cells, or one empty cell. Col and Row are where it is,
/// ToCol and ToRow where the next move takes it.
/// </summary>
public class BrickDesp {
    // Colour 0-5; 5 is the electric brick.
    public int type;
    public int size;
    public bool Empty;
    public int Col;
    public int Row;
    public int ToCol;
    public int ToRow;
    public GameObject go;
    public bool shouldRemoveByEle;
}
