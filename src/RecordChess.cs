/*
 * Holds one move: the piece value, its position, and a private copy of the list passed in as
 * list_TiZiPosition.
 */
using System.Collections.Generic;
using System.Linq;

//创建一个类。
public class RecordChess
{
    private int i_Chess;//棋子对象
    private int i_ChessPosition;//棋子的位置
    private List<int> list_TiZiPosition;
    
    //构造函数
    public RecordChess(int i_Chess, int i_ChessPosition, List<int> list_TiZiPosition)
    {
        this.i_Chess = i_Chess;
        this.i_ChessPosition = i_ChessPosition;
        // Copying means later changes to the caller's list do not reach the record.
        this.list_TiZiPosition = new List<int>(list_TiZiPosition.ToArray());    //避免指向同一块地址。
    }

    //获得棋子对象
    public int getChess()
    {
        return i_Chess;
    }
    //获得棋子的位置
    public int getChessPosition()
    {
        return i_ChessPosition;
    }
    //获得提子的位置
    public List<int> getTiZiPosition()
    {
        // Returns the stored list itself, so any change made by the caller alters the record.
        return list_TiZiPosition;
    }
}
