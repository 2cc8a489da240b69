/*
 * Runs the starting-position screen of the puzzle editor on a 5x5 board. The player picks black,
 * white or delete with toggles, presses a square to spawn a preview, drags it, and on release
 * places or removes a stone on the square under the pointer. Each change is mirrored in three
 * places that must stay in step: the static i_PositionState and go_Chess arrays, Chesslogic5, and
 * CreateDate.i_InitPosition. After each change, showGoal redraws every row and column number for
 * both colours from Chesslogic5. Start either clears this state or rebuilds the stones from it,
 * depending on CreateDate.b_New.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InitPosition : MonoBehaviour,IPointerDownHandler,IPointerUpHandler,IDragHandler
{
    public Toggle toogle_Delete, toggle_Black, toggle_White;

    public Text[] text_BlackRowGoal = new Text[5];
    public Text[] text_BlackColGoal = new Text[5];
    public Text[] text_WhiteRowGoal = new Text[5];
    public Text[] text_WhiteColGoal = new Text[5];

    private static int i_State = 0;//判断鼠标落子状态
    /// <summary>
    /// -1 means empty and 0 means occupied. The array is static so it survives scene reloads, and
    /// Start can rebuild the board from it.
    /// </summary>
    static int[] i_PositionState = new int[25];
    /// <summary>
    /// Indexed like go_Position. Start creates the entries again after a reload.
    /// </summary>
    static GameObject[] go_Chess = new GameObject[25];
    /// <summary>
    /// A square's index is its position in this array, so the order must match the cell numbering
    /// used by Chesslogic5 and CreateDate.
    /// </summary>
    public GameObject[] go_Position = new GameObject[25];
    public GameObject go_Delete, go_Black, go_White;
    static GameObject go_temp;
    /// <summary>
    /// down is true from a press on a square until release. exist is true while the preview sits
    /// over a square, and only then does a release change the board.
    /// </summary>
    static bool exist = false, down = false;

    // Use this for initialization
    void Start()
    {
        toggle_Black.isOn = true;
        // Chesslogic5 is reset on every Start, so in the continue case it is refilled square by
        // square from the stored state.
        Chesslogic5.init();

        if (CreateDate.b_New)
        {
            //新一局
            for (int i = 0; i < 25; i++)
            {
                //都不拥有棋子
                i_PositionState[i] = -1;
            }
            initDate();
        }
        else
        {
            //接着下
            for (int i = 0; i < 25; i++)
            {
                // Only occupied squares are rebuilt, taking their colour from CreateDate, where 0
                // is black and 1 is white.
                if (i_PositionState[i] == 0)
                {
                    if (CreateDate.i_InitPosition[i] == 0)
                    {
                        go_Chess[i] = Instantiate(go_Black, transform.position, transform.rotation);
                        go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go_Position[i].transform, false);
                        go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                        Chesslogic5.initPosition(true, i);
                    }
                    else if (CreateDate.i_InitPosition[i] == 1)
                    {
                        go_Chess[i] = Instantiate(go_White, transform.position, transform.rotation);
                        go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go_Position[i].transform, false);
                        go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                        Chesslogic5.initPosition(false, i);
                    }
                }
            }
        }
        showGoal();
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            Application.LoadLevel("Start_Scene");
        }
        // The checks run in the order delete, black, white, so if several toggles are on the last
        // one sets i_State. The selected colour's toggle is made non-interactable.
        if (toogle_Delete.isOn)
        {
            i_State = -1;
            toggle_Black.interactable = true;
            toggle_White.interactable = true;
        }
        if (toggle_Black.isOn)
        {
            i_State = 0;
            toggle_Black.interactable = false;
            toggle_White.interactable = true;
        }
        if (toggle_White.isOn)
        {
            i_State = 1;
            toggle_Black.interactable = true;
            toggle_White.interactable = false;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // down stops a second preview from being spawned before the first press is released.
        if (down == false)
        {
            foreach (GameObject item in go_Position)
            {
                // Squares are matched by GameObject name, so every square needs a unique name.
                if (eventData.pointerCurrentRaycast.gameObject.name == item.name)
                {
                    // The preview matches the current tool: the delete marker or a stone of the
                    // chosen colour.
                    if (i_State == -1)
                    {
                        go_temp = Instantiate(go_Delete, transform.position, transform.rotation);
                    }
                    else if(i_State == 0)
                    {
                        go_temp = Instantiate(go_Black, transform.position, transform.rotation);
                    }
                    else
                    {
                        go_temp = Instantiate(go_White, transform.position, transform.rotation);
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
        // The preview only counts as over the board if the current drag position hits a square
        // and the press made a preview.
        exist = false;
        foreach (GameObject item in go_Position)
        {
            if (down && eventData.pointerCurrentRaycast.gameObject != null && eventData.pointerCurrentRaycast.gameObject.name == item.name)
            {
                // Reparenting with worldPositionStays false keeps the zero local offset set on
                // press, so the preview snaps from square to square instead of following the
                // pointer.
                go_temp.transform.GetComponent<Image>().transform.SetParent(item.transform, false);
                exist = true;
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (i_State == -1)
        {
            deleteChess(eventData);
        }
        else
        {
            downChess(eventData);
        }
    }

    //取消拖拽
    public void deleteChess(PointerEventData eventData)
    {
        // The preview is destroyed first, and the board changes only if the release lands on a
        // square.
        Destroy(go_temp);
        if (exist)
        {
            int i = 0;
            foreach (GameObject item in go_Position)
            {
                if (eventData.pointerCurrentRaycast.gameObject.name == item.name)
                {
                    // Deleting an empty square does nothing. For example, releasing on square 7
                    // that holds a stone destroys it, marks 7 empty, removes it from Chesslogic5
                    // and stores -1 in CreateDate.
                    if (i_PositionState[i] == 0)
                    {
                        Destroy(go_Chess[i]);
                        i_PositionState[i] = -1;
                        Chesslogic5.deleteChess(i);
                        CreateDate.i_InitPosition[i] = -1;
                        showGoal();
                    }
                }
                // i counts squares in go_Position order and gives the index into the shared
                // arrays.
                i++;
            }
        }
        // Both flags are reset on every release so the next press can start a new preview.
        exist = false;
        down = false;
    }

    //下落棋子
    public void downChess(PointerEventData eventData)
    {
        Destroy(go_temp);
        if (exist)
        {
            int i = 0;
            foreach (GameObject item in go_Position)
            {
                if (eventData.pointerCurrentRaycast.gameObject.name == item.name)
                {
                    // A stone is placed only on an empty square. An occupied square keeps its
                    // stone, so changing its colour needs a delete first.
                    if (i_PositionState[i] == -1)
                    {
                        if (i_State == 0)
                        {
                            go_Chess[i] = Instantiate(go_Black, transform.position, transform.rotation);
                            go_Chess[i].transform.GetComponent<Image>().transform.SetParent(item.transform, false);
                            go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                            Chesslogic5.initPosition(true, i);
                            CreateDate.i_InitPosition[i] = 0;
                        }
                        else
                        {
                            go_Chess[i] = Instantiate(go_White, transform.position, transform.rotation);
                            go_Chess[i].transform.GetComponent<Image>().transform.SetParent(item.transform, false);
                            go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                            Chesslogic5.initPosition(false, i);
                            CreateDate.i_InitPosition[i] = 1;
                        }
                        // The goals are redrawn right after Chesslogic5 records the new stone, and
                        // the square is then marked occupied.
                        showGoal();
                        i_PositionState[i] = 0;
                        new Audio().ChessPlay();
                    }
                }
                i++;
            }
        }
        exist = false;
        down = false;
    }

    public void showGoal()
    {
        for (int i = 0; i < 5; i++)
        {
            // The arguments are colour (true for black), then row or column (true for row), then
            // the index 0 to 4, matching the four label arrays.
            text_BlackRowGoal[i].text = Chesslogic5.computeQi(true, true, i).ToString();
            text_BlackColGoal[i].text = Chesslogic5.computeQi(true, false, i).ToString();
            text_WhiteRowGoal[i].text = Chesslogic5.computeQi(false, true, i).ToString();
            text_WhiteColGoal[i].text = Chesslogic5.computeQi(false, false, i).ToString();
        }
    }

    /// <summary>
    /// Marks all 25 cells empty in CreateDate, in step with Start clearing i_PositionState.
    /// </summary>
    public void initDate()
    {
        for (int i = 0; i < 25; i++)
        {
            CreateDate.i_InitPosition[i] = -1;
        }
    }
}
