/*
 * Editor screen for building a custom puzzle's target position. It loads the starting stones from
 * CreateDate into Chesslogic5 and lets the user drop a preview stone onto a cell by pressing and
 * dragging. Every frame it turns the Chesslogic5.computeQi results into per-row and per-column
 * goal counts and writes them back into CreateDate. The pointer handlers share static flags:
 * OnPointerDown creates go_temp and sets exist and down, OnDrag keeps exist true only over a cell,
 * and OnPointerUp calls playChess to commit or discard the stone. The static upChess and downChess
 * act on the shared go_Chess and i_PositionState arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//主要功能：判断吃子下子位置合理性，可不下子吃子等操作，生成目标位置。

public class MakeResult : MonoBehaviour, IPointerDownHandler,IPointerUpHandler,IDragHandler
{
    /// <summary>
    /// These buttons show whose turn it is and the negated stone counters.
    /// </summary>
    public Button button_Black;
    public Button button_White;
    public GameObject go_Black;
    public GameObject go_White;

    /// <summary>
    /// Five rows and five columns per color, matching the 25 cells of go_Position.
    /// </summary>
    public Text[] text_BlackRowGoal = new Text[5];
    public Text[] text_BlackColGoal = new Text[5];
    public Text[] text_WhiteRowGoal = new Text[5];
    public Text[] text_WhiteColGoal = new Text[5];
    public GameObject[] go_Position = new GameObject[25];

    // Use this for initialization
    void Start ()
    {
        // The turn is set to black and both counters are zeroed before the logic board is
        // initialized and loaded.
        Chesslogic5.b_BlackOrWhite = true;
        Chesslogic5.i_Black = Chesslogic5.i_White = 0;
        Chesslogic5.i_Mode = 3;
        Chesslogic5.init();
        loadInit();
        showGoal();

        // The static downChess cannot read instance fields, so prefab copies and the cell array
        // are stored in statics here for it to instantiate from and parent into.
        down_Black = Instantiate(go_Black, this.transform.position, this.transform.rotation);
        down_White = Instantiate(go_White, this.transform.position, this.transform.rotation);
        for (int i = 0; i < 25; i++)
        {
            down_Position[i] = go_Position[i];
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // 跳转场景
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // b_New is cleared before returning to the InitPosition scene.
                CreateDate.b_New = false;
                Application.LoadLevel("InitPosition");
            }
        }
        // 按钮黑白交换和显示相应颜色
        if (Chesslogic5.b_BlackOrWhite)
        {
            // The button of the side to move is disabled. For example, when black is to move, only
            // button_White is clickable.
            button_Black.interactable =  false;
            button_White.interactable = true;
        }
        else
        {
            button_Black.interactable = true;
            button_White.interactable = false;
        }
        // The counters are shown negated; recordInfo stores the same negated values in CreateDate.
        button_Black.transform.FindChild("Text_Black").GetComponent<Text>().text = (-Chesslogic5.i_Black).ToString();
        button_White.transform.FindChild("Text_White").GetComponent<Text>().text = (-Chesslogic5.i_White).ToString();

        // 显示目标个数
        showGoal();
        // 记录创建的信息
        recordInfo();
    }

    // 加载局面
    void loadInit()
    {
        for (int i = 0; i < 25; i++)
        {
            // -1 marks an empty cell and 0 an occupied one; every cell is reset before the
            // starting stones are applied.
            i_PositionState[i] = -1;

            if (CreateDate.i_InitPosition[i] == 0)
            {
                go_Chess[i] = Instantiate(go_Black, this.transform.position, this.transform.rotation);
                go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go_Position[i].transform, false);
                go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                Chesslogic5.initPosition(true, i);
                i_PositionState[i] = 0;
            }
            else if (CreateDate.i_InitPosition[i] == 1)
            {
                go_Chess[i] = Instantiate(go_White, this.transform.position, this.transform.rotation);
                go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go_Position[i].transform, false);
                go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                Chesslogic5.initPosition(false, i);
                i_PositionState[i] = 0;
            }
        }
    }

    // 显示目标数量
    public void showGoal()
    {
        for (int i = 0; i < 5; i++)
        { 
            // computeQi is called with color (true for black), direction (true for rows) and a
            // line index from 0 to 4.
            text_BlackRowGoal[i].text = Chesslogic5.computeQi(true, true, i).ToString();
            text_BlackColGoal[i].text = Chesslogic5.computeQi(true, false, i).ToString();
            text_WhiteRowGoal[i].text = Chesslogic5.computeQi(false, true, i).ToString();
            text_WhiteColGoal[i].text = Chesslogic5.computeQi(false, false, i).ToString();
        }
    }

    // 落子
    public void playChess(PointerEventData eventData)
    {
        // exist is true only if the press or the last drag event was over a cell, so releasing off
        // the board just discards the preview.
        if (exist)
        {
            int i = 0;
            foreach (var item in go_Position)
            {
                // Cells are matched by name, and i counts the position in go_Position, so i is the
                // board index of the matched cell.
                if (eventData.pointerCurrentRaycast.gameObject.name == item.name)
                {
                    // The preview is removed on release whether or not a stone is placed.
                    Destroy(go_temp);

                    // Only empty cells accept a stone; on an occupied cell the preview simply
                    // disappears.
                    if (i_PositionState[i] == -1)
                    {
                        print("1");
                        // The color of the placed stone follows putBlackOrWhite's result: true
                        // draws black, false draws white.
                        if (Chesslogic5.putBlackOrWhite())
                        {

                            go_Chess[i] = Instantiate(go_Black, this.transform.position, this.transform.rotation);
                            go_Chess[i].transform.GetComponent<Image>().transform.SetParent(item.transform, false);
                            go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                        }
                        else
                        {
                            go_Chess[i] = Instantiate(go_White, this.transform.position, this.transform.rotation);
                            go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go_Position[i].transform, false);
                            go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                        }

                        i_PositionState[i] = 0;
                        print("OK");
                        Chesslogic5.putChess(i);

                        // 没有提子并且没有活路
                        if (!Chesslogic5.checkTiZi(i) && Chesslogic5.isNoHand(i))
                        {
                            // 恢复状态
                            Chesslogic5.putChessFailed(i);
                            // 不可以下子
                            upChess(i);
                        }
                        else
                        // 记录棋谱
                        Chesslogic5.recordChessManual(i);
                    }
                }
                i++;
            }
        }
        else
        {
            Destroy(go_temp);
        }
        
        // Both flags are cleared so the next press can start a new preview.
        exist = false;
        down = false;
    }

    // 拿子
    static public void upChess(int temp_Position)
    {
        Destroy(go_Chess[temp_Position]);

        // The cell is marked empty again so playChess will accept a new stone there.
        i_PositionState[temp_Position] = -1;

    }

    // 落子
    static public void downChess(int temp_Position, bool temp_BlackOrWhite)
    {
        if(temp_BlackOrWhite)
        {
            // The stone is instantiated from the copies saved in Start, because a static method
            // cannot use the go_Black and go_White fields.
            go_Chess[temp_Position] = Instantiate(down_Black);
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.SetParent(down_Position[temp_Position].transform, false);
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
        }
        else
        {
            go_Chess[temp_Position] = Instantiate(down_White);
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.SetParent(down_Position[temp_Position].transform, false);
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
        }

        // Kept in step with upChess so the cell counts as occupied.
        i_PositionState[temp_Position] = 0;
    }

    // 修改目标次数信息CreateDate脚本变量
    public void recordInfo()
    {
        for (int i = 0; i < 5; i++)
        {
            // Parses the texts that showGoal filled with computeQi numbers, so these arrays mirror
            // the displayed goals.
            CreateDate.i_BlackRowGoal[i] = int.Parse(text_BlackRowGoal[i].text);
            CreateDate.i_BlackColGoal[i] = int.Parse(text_BlackColGoal[i].text);
            CreateDate.i_WhiteRowGoal[i] = int.Parse(text_WhiteRowGoal[i].text);
            CreateDate.i_WhiteColGoal[i] = int.Parse(text_WhiteColGoal[i].text);
        }
        CreateDate.i_BlackChess = -Chesslogic5.i_Black;
        CreateDate.i_WhiteChess = -Chesslogic5.i_White;
    }

    /// <summary>
    /// Static and shared with upChess and downChess; the arrays outlive the scene, and loadInit
    /// resets the states on each load.
    /// </summary>
    static GameObject[] go_Chess = new GameObject[25];
    static int[] i_PositionState = new int[25];

    // 拖放式走子
    static bool exist = false;
    // 落子
    static bool down = false;
    /// <summary>
    /// down blocks a second preview from being created while one is already held.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!down)
        {
            foreach (var item in go_Position)
            {
                if (eventData.pointerCurrentRaycast.gameObject.name == item.name)
                {
                
                    if (Chesslogic5.b_BlackOrWhite)
                    {
                        go_temp = Instantiate(go_Black, this.transform.position, this.transform.rotation);
                    }
                    else
                    {
                        go_temp = Instantiate(go_White, this.transform.position, this.transform.rotation);
                    }
                    go_temp.transform.GetComponent<Image>().transform.SetParent(item.transform, false);
                    go_temp.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;

                    exist = true;
                    down = true;
                }
            }

        }
    }

    public void OnDrag(PointerEventData eventData)
    {

        // exist is cleared on every drag event and set again only when the pointer is over a cell.
        // It ends up reflecting where the drag finished.
        exist = false;
        foreach (var item in go_Position)
        {
            if (down && eventData.pointerCurrentRaycast.gameObject != null && eventData.pointerCurrentRaycast.gameObject.name == item.name)
            {
                // Reparenting with worldPositionStays false keeps the zero local position, so the
                // preview snaps to the center of the hovered cell.
                go_temp.transform.GetComponent<Image>().transform.SetParent(item.transform, false);
                exist = true;
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Release always goes through playChess, which commits or discards the preview and resets
        // the flags.
        playChess(eventData);
    }

    // 落子临时子
    static GameObject go_temp;
    /// <summary>
    /// Copies made in Start from the instance prefabs, so static code can create stones.
    /// </summary>
    public static GameObject down_Black;
    public static GameObject down_White;
    public static GameObject[] down_Position = new GameObject[25];
}
