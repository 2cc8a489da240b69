// The level editor, making the answer and uploading the level; then the rules they rest on.
using System.Collections.Generic;
using System.Linq;
using cn.bmob.json;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test restarts through Game.Start and drives Host commands; boards read as 25 characters row
/// by row, so cell n is row n / 5, column n % 5.
/// </summary>
public class EditorTests
{
    static bool On(string toggle)
    {
        return GameObject.Find(toggle).GetComponent<Toggle>().isOn;
    }

    // Presses on the board over one object, drags over another (null: where nothing is) and
    // releases there.
    static void Drag(GameObject press, GameObject over)
    {
        // The first MonoBehaviour on Board must implement all three pointer interfaces or the
        // casts throw; the release reuses the drag target.
        MonoBehaviour board = GameObject.Find("Board").GetComponent<MonoBehaviour>();
        ((IPointerDownHandler)board).OnPointerDown(At(press));
        ((IDragHandler)board).OnDrag(At(over));
        ((IPointerUpHandler)board).OnPointerUp(At(over));
    }

    static PointerEventData At(GameObject hit)
    {
        // Only the raycast target is set; every other field keeps its default.
        PointerEventData data = new PointerEventData();
        data.pointerCurrentRaycast.gameObject = hit;
        return data;
    }

    // A press between the cells dragged onto cell 3, and a stone dragged off to where nothing is,
    // place nothing.
    static void DragsThatPlaceNothing()
    {
        // Board itself is pressed here, standing for a press that lands on no cell.
        Drag(GameObject.Find("Board"), GameObject.Find("Cell3"));
        Drag(GameObject.Find("Cell0"), null);
        Assert.Equal(new string('.', 25), Game.Board());
    }

    [Fact]
    public void EditorPlacesAndRemovesStonesAndShowsTheSums()
    {
        // Without isDeleteAd or a high Unlock, Edit only shows a tip and the start scene stays.
        Game.Start();
        Game.Do("click Edit");
        Assert.Equal("全部通关解锁编辑模式", Game.Text("Text_Tips"));
        Assert.Equal("Start_Scene", Application.loadedLevelName);

        Game.Start(("isDeleteAd", "Yes"));
        Game.Do("click Edit");
        DragsThatPlaceNothing();
        // Black is the starting tool, so cell 0 gets X; after White, cells 1 and 6 get O.
        Game.Do("drop 0", "click White", "drop 1", "drop 6");
        Assert.True(On("White") && !On("Black") && !On("Delete"));
        Assert.Equal("XO....O..................", Game.Board());
        // With one stone in a row, the goal counts that stone's empty orthogonal neighbours: black
        // 0 has only empty 5, giving 1; white 6 has empty 5, 7 and 11, giving 3.
        Assert.Equal("1", Game.Text("BlackRowGoal0"));
        Assert.Equal("3", Game.Text("WhiteRowGoal1"));
        // Delete clears white 6, and dropping on empty 7 changes nothing.
        Game.Do("click Delete", "drop 6", "drop 7");
        Assert.True(On("Delete") && !On("White"));
        Assert.Equal("XO.......................", Game.Board());
        Assert.Equal("2", Game.Text("WhiteColGoal1"));
        // Cells hold 0 for black, 1 for white and -1 for empty.
        Assert.Equal(new[] { 0, 1, -1 }, CreateDate.i_InitPosition.Take(3));

        Game.Do("click Continue");
        Assert.Equal("MakeResult", Application.loadedLevelName);
        Game.Do("click BackCreate", "click Back");
        Assert.Equal("Start_Scene", Application.loadedLevelName);
        Game.Do("click Edit", "key Escape");
        Assert.Equal("Start_Scene", Application.loadedLevelName);

        Game.Start(("Unlock", 51));
        // The black pair 0-1 is accepted although 1 alone has no empty neighbour, because the pair
        // still touches empty 5.
        Game.Do("click Edit", "drop 0", "drop 1", "click White", "drop 2", "drop 6", "click Continue");
        Assert.Equal("MakeResult", Application.loadedLevelName);
        Game.Start(("Unlock", 51));
        // Black 0 is hemmed in by white 1 and 5, so Continue is refused with a tip and the editor
        // scene stays.
        Game.Do("click Edit", "click White", "drop 1", "drop 5", "click Black", "drop 0", "click Continue");
        Assert.Equal("存在死子", Game.Text("Text_Tips"));
        Assert.Equal("InitPosition", Application.loadedLevelName);
    }

    [Fact]
    public void MakingTheAnswerAlternatesFromBlackAndKeepsTheEditorsStones()
    {
        Game.Start(("isDeleteAd", "Yes"));
        Game.Do("click Edit", "click Continue");
        DragsThatPlaceNothing();
        Game.Start(("isDeleteAd", "Yes"));
        Game.Do("click Edit", "drop 0", "click White", "drop 1", "click Continue");
        // Continue carries the editor's stones into the answer board.
        Assert.Equal("XO.......................", Game.Board());
        Game.Do("click Submit");
        Assert.Equal("未放置棋子", Game.Text("Text_Tips"));

        // Answer moves alternate from black: 12 gets X, 13 gets O, and each counter reaches 1.
        Game.Do("drop 12", "drop 13");
        Assert.Equal("XO..........XO...........", Game.Board());
        Assert.Equal("1", Game.Text("Text_Black"));
        Assert.Equal("1", Game.Text("Text_White"));
        Assert.Equal("3", Game.Text("BlackRowGoal2"));
        Assert.Equal((1, 1), (CreateDate.i_BlackChess, CreateDate.i_WhiteChess));
        Assert.Equal(3, CreateDate.i_WhiteColGoal[3]);
        // Cancel takes back only white 13, so black 12 regains an empty neighbour and row 2's
        // black goal goes from 3 to 4.
        Game.Do("click Cancel");
        Assert.Equal("XO..........X............", Game.Board());
        Assert.Equal("0", Game.Text("Text_White"));
        Assert.Equal(4, CreateDate.i_BlackRowGoal[2]);
        // Clear removes every answer stone, keeps the editor's two and zeroes both counters.
        Game.Do("click Clear");
        Assert.Equal("XO.......................", Game.Board());
        Assert.Equal((0, 0), (CreateDate.i_BlackChess, CreateDate.i_WhiteChess));

        Game.Do("drop 12", "click Submit");
        Assert.True(Game.Has("prefab_Submit(Clone)"));
        Game.Do("click BackCreate");
        Assert.Equal("InitPosition", Application.loadedLevelName);
        Assert.Equal("XO.......................", Game.Board());
    }

    [Fact]
    public void MadeAnswerCapturesAGroupAndRecordsNeitherARefusedSuicideNorAnUndoneKo()
    {
        Game.Start(("isDeleteAd", "Yes"));
        // White at 0, 2, 6, 19 and 23, black at 5; black moves first.
        Game.Do("click Edit", "click White", "drop 0", "drop 2", "drop 6", "drop 19", "drop 23", "click Black", "drop 5", "click Continue");
        // Black 24 would touch only white 19 and 23, so it is refused and the black counter stays
        // 0.
        Game.Do("drop 24");
        Assert.Equal("O.O..XO............O...O.", Game.Board());
        Assert.Equal("0", Game.Text("Text_Black"));
        // Black 1 fills white 0's last empty neighbour and takes it; white retaking at 0 would
        // capture black 1 at once, so that ko move is undone and not recorded.
        Game.Do("drop 1", "drop 0");
        Assert.Equal(".XO..XO............O...O.", Game.Board());
        Assert.Equal("0", Game.Text("Text_White"));
        Assert.Equal(new[] { 1 }, Chesslogic5.list_RecordChess.Select(r => r.getChessPosition()));
        // Cancel removes black 1, restores white 0 and gives the move back to black.
        Game.Do("click Cancel");
        Assert.Equal("O.O..XO............O...O.", Game.Board());
        Assert.True(Chesslogic5.b_BlackOrWhite);

        Game.Start(("isDeleteAd", "Yes"));
        // Black 5 fills the white pair's only empty neighbour, taking both stones; Cancel restores
        // them.
        Game.Do("click Edit", "click White", "drop 0", "drop 1", "click Black", "drop 2", "drop 6", "click Continue", "drop 5");
        Assert.Equal("..X..XX..................", Game.Board());
        Game.Do("click Cancel");
        Assert.Equal("OOX...X..................", Game.Board());
    }

    [Fact]
    public void SubmitUploadsOneRowOnlyWithANameAndAnAuthor()
    {
        Game.Start(("isDeleteAd", "Yes"));
        List<Dictionary<string, object>> table = BmobStore.Table("customizeLevel");
        int rows = table.Count;
        // The first Submit opens the dialog; the second, with both names empty, turns the
        // level-name placeholder red.
        Game.Do("click Edit", "drop 0", "click White", "drop 1", "click Continue", "drop 12", "drop 13", "click Submit", "click Submit");
        Assert.Equal(Color.red, GameObject.Find("LevelName").transform.FindChild("Placeholder").GetComponent<Text>().color);
        Game.Do("type LevelName Corner", "click Submit");
        Assert.Equal(Color.red, GameObject.Find("AuthorName").transform.FindChild("Placeholder").GetComponent<Text>().color);
        Assert.Equal(rows, table.Count);

        Game.Do("type AuthorName Ann");
        // A narrow field renders only the part of its text that fits.
        GameObject.Find("LevelName").transform.FindChild("Text").GetComponent<Text>().text = "Cor";
        GameObject.Find("AuthorName").transform.FindChild("Text").GetComponent<Text>().text = "An";
        Game.Do("click Submit");
        Assert.Equal("Start_Scene", Application.loadedLevelName);
        // The author name is kept in PlayerPrefs and prefills the field on a later Submit.
        Assert.Equal("Ann", PlayerPrefs.GetString("AuthorName"));
        Dictionary<string, object> row = table.Last();
        Assert.Equal(rows + 1, table.Count);
        Assert.Equal(("Corner", "Ann"), (row["level_Name"], row["author_Name"]));
        Assert.Equal(new[] { 0, 1 }.Concat(Enumerable.Repeat(-1, 23)), (List<int>)row["initPosition"]);
        // Black 12 touches empty 7, 11 and 17 beside white 13, giving 3 for row 2 and column 2.
        Assert.Equal(new[] { 1, 0, 3, 0, 0 }, (List<int>)row["BlackRowGoal"]);
        Assert.Equal(new[] { 1, 0, 3, 0, 0 }, (List<int>)row["BlackColGoal"]);
        Assert.Equal(new[] { 2, 0, 3, 0, 0 }, (List<int>)row["WhiteRowGoal"]);
        Assert.Equal(new[] { 0, 2, 0, 3, 0 }, (List<int>)row["WhiteColGoal"]);
        Assert.Equal(new[] { 12, 13 }, (List<int>)row["answerPath"]);
        Assert.Equal(new object[] { 1, 1, 0, 0, 0 }, new[] { "blackChess", "whiteChess", "startCount", "successCount", "order" }.Select(k => row[k]));

        Game.Do("click Edit", "drop 0", "click Continue", "drop 12", "click Submit");
        Assert.Equal("Ann", GameObject.Find("AuthorName").GetComponent<InputField>().text);
        // Cancel closes the dialog without uploading.
        Game.Do("click Cancel");
        Assert.False(Game.Has("prefab_Submit(Clone)"));
        Assert.Equal(rows + 1, table.Count);
    }
}
