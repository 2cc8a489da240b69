/*
 * Replays the stored answer for the level whose index is read from PlayerPrefs. It rebuilds the
 * starting position from the level's initPosition entries and queues the answerPath moves with
 * colors alternating from black. It then places one queued move every two seconds until the queue
 * runs out. Board rules go through Chesslogic5's static members. The piece objects sit in the
 * static go_Chess array, so the static upChess can destroy a piece by board index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


// 功    能:推送棋谱所有步骤显示
public class CustomizeAnswer : MonoBehaviour
{

    // 结果关数
    private static int i_Level;

    public GameObject go_Black;
    public GameObject go_White;
    /// <summary>
    /// The 25 board cells, indexed the same way as the initPosition and answerPath values; each
    /// piece is parented under its cell.
    /// </summary>
    public GameObject[] go_Position = new GameObject[25];
    /// <summary>
    /// Static so the static upChess can reach it; entries for empty cells stay null.
    /// </summary>
    static GameObject[] go_Chess = new GameObject[25];

    // 步数
    static int i_Step;
    // 棋盘颜色
    static List<bool> l_Chess = new List<bool>();
    // 下子位置
    static List<int> l_Position = new List<int>();

    // 从0开始
    void Start () {
        Destroy(GameObject.Find("Panel_Background"));

        // Both lists are static and outlive the scene, so they are cleared here to stop a second
        // replay from appending to the first one's moves.
        l_Chess.Clear();
        l_Position.Clear();
        // 获取关数
        i_Level = PlayerPrefs.GetInt("CustomizeLevel");

        // The logic board is reset before initAll registers the starting stones into it.
        Chesslogic5.init();
        Chesslogic5.i_Mode = 5;
        // Reset so the replay starts at the first queued move.
        i_Step = 0;
        initAll();
        // The first move appears after 2 seconds and then one move every 2 seconds; autoPlay
        // cancels the repeat after the last move.
        InvokeRepeating("autoPlay", 2f, 2f);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // The Android back key returns to the CustomizePlay5 scene.
                Application.LoadLevel("CustomizePlay5");
            }
        }
    }

    // 设置
    public void initAll()
    {

        // A value of 0 is a black stone and 1 is a white stone; any other value leaves the cell
        // empty. Each stone is registered with Chesslogic5 and drawn centered in its cell.
        for (int i = 0; i < 25; i++)
        {
            if (Customize_Level_Scene.l_Info[i_Level].initPosition[i] == 0)
            {
                Chesslogic5.initPosition(true, i);
                go_Chess[i] = Instantiate(go_Black, this.transform.position, this.transform.rotation);
                go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go_Position[i].transform, false);
                go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
            }
            else if (Customize_Level_Scene.l_Info[i_Level].initPosition[i] == 1)
            {
                Chesslogic5.initPosition(false, i);
                go_Chess[i] = Instantiate(go_White, this.transform.position, this.transform.rotation);
                go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go_Position[i].transform, false);
                go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
            }

        }

        // 建立初始黑
        bool temp_Black = true;

        // 下子
        foreach (var item in Customize_Level_Scene.l_Info[i_Level].answerPath)
        {
            // l_Position and l_Chess stay parallel. For example, answerPath {12, 7, 13} queues
            // black at 12, white at 7 and black at 13.
            l_Position.Add(item);
            l_Chess.Add(temp_Black);

            // 颜色交换
            temp_Black = !temp_Black;
        }
    }


    // 显示结果步骤，每2秒一次
    public void autoPlay()
    {
        int temp_Position = l_Position[i_Step];
        if (l_Chess[i_Step])
        {
            // The side is set before putChess so the logic places the right color. checkTiZi is
            // then run on the new stone's position.
            Chesslogic5.b_BlackOrWhite = true;
            Chesslogic5.putChess(temp_Position);
            Chesslogic5.checkTiZi(temp_Position);
            go_Chess[temp_Position] = Instantiate(go_Black, this.transform.position, this.transform.rotation);
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.SetParent(go_Position[temp_Position].transform, false);
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
        }
        else
        {
            Chesslogic5.b_BlackOrWhite = false;
            Chesslogic5.putChess(temp_Position);
            Chesslogic5.checkTiZi(temp_Position);
            go_Chess[temp_Position] = Instantiate(go_White, this.transform.position, this.transform.rotation);
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.SetParent(go_Position[temp_Position].transform, false);
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
        }

        // 下子声音
        new Audio().ChessPlay();

        // With 3 moves, the calls at 2, 4 and 6 seconds play steps 0, 1 and 2. i_Step then equals
        // Count and CancelInvoke stops further calls.
        i_Step++;
        if (i_Step == l_Position.Count)
        {
            CancelInvoke();
        }
    }

    // 拿子
    // temp_Position:取走的位置
    static public void upChess(int temp_Position)
    {
        // Only the displayed object is destroyed; the array slot keeps its reference until a later
        // placement overwrites it.
        Destroy(go_Chess[temp_Position]);
    }
}
