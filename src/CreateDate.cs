/*
 * Holds static puzzle data that outlives scene loads. The board editor writes it and the upload
 * code reads it.
 */
using UnityEngine;

public class CreateDate
{
    //默认初始局面
    public static bool b_New;
    /// <summary>
    /// Cells are indexed like the editor's squares: -1 is empty, 0 is black and 1 is white.
    /// </summary>
    public static int[] i_InitPosition = new int[25];
    public static int[] i_BlackRowGoal = new int[5];
    public static int[] i_BlackColGoal = new int[5];
    public static int[] i_WhiteRowGoal = new int[5];
    public static int[] i_WhiteColGoal = new int[5];

    public static int i_BlackChess = 0, i_WhiteChess = 0;
}
