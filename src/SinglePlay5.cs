/*
 * Runs the 5×5 board scene: loads the chosen level from SingleLevel.xml, mirrors stone placement
 * between UI objects and the static Chesslogic5 state, and each frame recolours the row and column
 * goals. A press on a board cell creates a preview stone, a drag moves it between cells, and the
 * release hands off to playChess, which places a real stone and asks Chesslogic5 whether it stays.
 * The board arrays and drag flags are static, so upChess and downChess work without an instance.
 * However, down_Position and down_Black/down_White are filled only in Start. When both stone
 * counts reach zero, updateChange shows the success or fail prefab once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Xml;

public class SinglePlay5 : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// Cell state indexed 0–24: -1 means empty and 0 means occupied. No other values are written.
    /// </summary>
    static int[] i_PositionState = new int[25];

    /// <summary>
    /// The stone object shown on each cell, with the same index as go_Position.
    /// </summary>
    private static GameObject[] go_Chess = new GameObject[25];
    /// <summary>
    /// A static copy of go_Position made in Start, so the static downChess can find cells.
    /// </summary>
    public static GameObject[] down_Position = new GameObject[25];

    /// <summary>
    /// exist is true while the preview stone is over a board cell. down is true from a press until
    /// its release and blocks a second preview.
    /// </summary>
    private static bool exist = false;
    private static bool down = false;

    string s_XMLPath;

    public Text text_Level;
    public int i_Level;
    /// <summary>
    /// These buttons show the remaining counts through their child texts Text_Black and Text_White.
    /// Their interactable state marks whose turn it is.
    /// </summary>
    public Button button_Black, button_White;
    public GameObject go_Black, go_White;
    private static GameObject go_temp;
    /// <summary>
    /// Templates cloned once in Start, which downChess copies for every stone it places.
    /// </summary>
    public static GameObject down_Black, down_White;

    //the all row and colume goal
    public Text[] text_BlackRowGoal = new Text[5];
    /// <summary>
    /// Indexed by row or column 0–4, taken from the num attribute of the goal entries in the XML.
    /// </summary>
    public Text[] text_BlackColGoal = new Text[5];
    public Text[] text_WhiteRowGoal = new Text[5];
    public Text[] text_WhiteColGoal = new Text[5];

    //25 butto that where to put chess
    public GameObject[] go_Position = new GameObject[25];

    /// <summary>
    /// The hit object is matched to a cell only by name, so every go_Position entry needs a
    /// distinct name. Chesslogic5.b_BlackOrWhite picks the preview colour, with true giving black.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!down)
        {
            foreach (GameObject one in go_Position)
            {
                if (eventData.pointerCurrentRaycast.gameObject.name == one.name)
                {
                    if (Chesslogic5.b_BlackOrWhite)
                    {
                        go_temp = Instantiate(go_Black, transform.position, transform.rotation);
                    }
                    else
                    {
                        go_temp = Instantiate(go_White, transform.position, transform.rotation);
                    }
                    go_temp.transform.GetComponent<Image>().transform.SetParent(one.transform, false);
                    go_temp.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                    exist = true;
                    down = true;
                }
            }
        }

    }

    /// <summary>
    /// exist is cleared first and set again only while the pointer is over a cell, so releasing off
    /// the board discards the preview. Reparenting with worldPositionStays false keeps the zero
    /// local position, so the preview snaps to the new cell.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        exist = false;
        foreach (GameObject one in go_Position)
        {
            if (down && eventData.pointerCurrentRaycast.gameObject != null && eventData.pointerCurrentRaycast.gameObject.name == one.name)
            {
                go_temp.transform.GetComponent<Image>().transform.SetParent(one.transform, false);
                exist = true;
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Every release goes through playChess, which also resets exist and down.
        playChess(eventData);
    }
    // Use this for initialization
    void Start()
    {
        // The mode is set and init runs before the level loads, so the positions, goals and counts
        // that initAll writes into Chesslogic5 come after init.
        Chesslogic5.i_Mode = 1;
        Chesslogic5.init();
        getXMLPath();

        down_Black = Instantiate(go_Black, transform.position, transform.rotation);
        down_White = Instantiate(go_White, transform.position, transform.rotation);

        for (int i = 0; i < 25; i++)
        {
            // Copies the inspector cells into the static array that downChess reads.
            down_Position[i] = go_Position[i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        //android key
        if (Application.platform == RuntimePlatform.Android)
        {
            // GetKeyUp is checked first, so hideSpotAd is called only on an Escape release, and
            // its result decides whether the scene is left.
            if (Input.GetKeyUp(KeyCode.Escape) && !Ad.hideSpotAd())
            {
                Ad.hideBanner();
                Application.LoadLevel("Level_Choose_Scene");
            }
        }
        updateChange();
    }
    //get xml path
    public void getXMLPath()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            s_XMLPath = Application.streamingAssetsPath + "/SingleLevel.xml";
        }
        else
        {
            s_XMLPath = "file://" + Application.streamingAssetsPath + "/SingleLevel.xml";
        }

        WWW www = new WWW(s_XMLPath);
        // Spins until the request finishes, so Start does not return before the XML is read.
        while (!www.isDone) { }
        initAll(www);
    }
    //init all
    public void initAll(WWW www)
    {
        // Every cell is marked empty before the level's initial stones are placed.
        for (int i = 0; i < 25; i++)
        {
            i_PositionState[i] = -1;
        }
        XmlDocument xd = new XmlDocument();
        xd.LoadXml(www.text);
        // The XML holds a Game root whose children carry a Num attribute. The one matching
        // ChooseLevel, which defaults to 1, is read, and its children are told apart by attribute
        // values init, goal and chess.
        XmlNodeList xnl = xd.SelectSingleNode("Game").ChildNodes;
        foreach (XmlElement xe in xnl)
        {
            if (xe.GetAttribute("Num") == PlayerPrefs.GetInt("ChooseLevel", 1).ToString())
            {
                i_Level = int.Parse(xe.GetAttribute("Num"));
                text_Level.text = i_Level.ToString();
                foreach (XmlElement item in xe)
                {
                    //puts and show the chessman
                    if (item.GetAttribute("attribute") == "init")
                    {
                        foreach (XmlElement item_one in item)
                        {
                            // Each init entry's text is a cell index 0–24 and its go attribute
                            // picks the colour. Any other go value still marks the cell occupied
                            // but creates no stone.
                            int temp_num = int.Parse(item_one.InnerText);
                            if (item_one.GetAttribute("go") == "black")
                            {
                                Chesslogic5.initPosition(true, temp_num);
                                go_Chess[temp_num] = Instantiate(go_Black, transform.position, transform.rotation);
                                go_Chess[temp_num].transform.GetComponent<Image>().transform.SetParent(go_Position[temp_num].transform, false);
                                go_Chess[temp_num].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                            }
                            else if (item_one.GetAttribute("go") == "white")
                            {
                                Chesslogic5.initPosition(false, temp_num);
                                go_Chess[temp_num] = Instantiate(go_White, transform.position, transform.rotation);
                                go_Chess[temp_num].transform.GetComponent<Image>().transform.SetParent(go_Position[temp_num].transform, false);
                                go_Chess[temp_num].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                            }
                            i_PositionState[temp_num] = 0;
                        }
                    }
                    //get the eatch row and col goal
                    if (item.GetAttribute("attribute") == "goal")
                    {
                        foreach (XmlElement item_one in item)
                        {
                            int temp_num;
                            // The go and rc attributes pick one of four goal arrays and num picks
                            // the index. The text is the target value, used both in Chesslogic5
                            // and as the label. Entries with other combinations are ignored.
                            if (item_one.GetAttribute("go") == "black" && item_one.GetAttribute("rc") == "row")
                            {
                                temp_num = int.Parse(item_one.GetAttribute("num"));
                                Chesslogic5.i_BlackRowGoal[temp_num] = int.Parse(item_one.InnerText);
                                text_BlackRowGoal[temp_num].text = item_one.InnerText;
                            }
                            else if (item_one.GetAttribute("go") == "black" && item_one.GetAttribute("rc") == "col")
                            {
                                temp_num = int.Parse(item_one.GetAttribute("num"));
                                Chesslogic5.i_BlackColGoal[temp_num] = int.Parse(item_one.InnerText);
                                text_BlackColGoal[temp_num].text = item_one.InnerText;
                            }
                            else if (item_one.GetAttribute("go") == "white" && item_one.GetAttribute("rc") == "row")
                            {
                                temp_num = int.Parse(item_one.GetAttribute("num"));
                                Chesslogic5.i_WhiteRowGoal[temp_num] = int.Parse(item_one.InnerText);
                                text_WhiteRowGoal[temp_num].text = item_one.InnerText;
                            }
                            else if (item_one.GetAttribute("go") == "white" && item_one.GetAttribute("rc") == "col")
                            {
                                temp_num = int.Parse(item_one.GetAttribute("num"));
                                Chesslogic5.i_WhiteColGoal[temp_num] = int.Parse(item_one.InnerText);
                                text_WhiteColGoal[temp_num].text = item_one.InnerText;
                            }
                        }
                    }
                    //get the black and white chess number
                    if (item.GetAttribute("attribute") == "chess")
                    {
                        foreach (XmlElement item_one in item)
                        {
                            // chess="black" sets the black count; any other value sets the white
                            // count.
                            if (item_one.GetAttribute("chess") == "black")//black
                            {
                                Chesslogic5.i_Black = int.Parse(item_one.InnerText);
                                button_Black.transform.FindChild("Text_Black").GetComponent<Text>().text = Chesslogic5.i_Black.ToString();
                            }
                            else
                            {
                                Chesslogic5.i_White = int.Parse(item_one.InnerText);
                                button_White.transform.FindChild("Text_White").GetComponent<Text>().text = Chesslogic5.i_White.ToString();
                            }
                        }
                        //update the state judge
                        if (Chesslogic5.i_Black >= Chesslogic5.i_White)//init is black,black lasted,so white first
                        {
                            // Ties go to black: with 3 black and 3 white stones, b_BlackOrWhite
                            // becomes true and button_Black is disabled. updateChange keeps
                            // applying the same mapping every frame.
                            Chesslogic5.b_BlackOrWhite = true;//black first
                            button_Black.interactable = false;
                        }
                        else//init is white,white lasted,so black first
                        {
                            Chesslogic5.b_BlackOrWhite = false;//white first
                            button_White.interactable = false;
                        }
                    }
                }
            }
        }
    }
    //put chess
    public void playChess(PointerEventData eventData)
    {
        if (exist)
        {
            // foreach gives no index, so i counts cells by hand and must be incremented at the end
            // of every pass.
            int i = 0;
            foreach (GameObject one in go_Position)
            {
                if (eventData.pointerCurrentRaycast.gameObject.name == one.name)
                {
                    // The preview is destroyed whenever the release lands on a cell, even if that
                    // cell is occupied, in which case nothing is placed.
                    Destroy(go_temp);
                    //no chess in the position
                    if (i_PositionState[i] == -1)
                    {
                        // putBlackOrWhite decides the colour of the real stone, with true giving
                        // black. The preview colour was chosen earlier from b_BlackOrWhite.
                        if (Chesslogic5.putBlackOrWhite())//return if is black first
                        {
                            go_Chess[i] = Instantiate(go_Black, transform.position, transform.rotation);
                            go_Chess[i].transform.GetComponent<Image>().transform.SetParent(one.transform, false);
                            go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                        }
                        else
                        {
                            go_Chess[i] = Instantiate(go_White, transform.position, transform.rotation);
                            go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go_Position[i].transform, false);
                            go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                        }
                        i_PositionState[i] = 0;
                        // putChess registers the stone before checkTiZi and isNoHand are asked
                        // about cell i. If no capture happens and isNoHand holds, the stone is
                        // rejected through putChessFailed and removed with upChess; every other
                        // outcome is recorded.
                        Chesslogic5.putChess(i);
                        //judge whether eat the black chess,if true remove,false not change
                        //判断是否吃子，有吃子，棋子消失，不吃子，不变,没吃子并且没气则说明没气了
                        if (!Chesslogic5.checkTiZi(i))
                        {
                            //check the no hand
                            if (Chesslogic5.isNoHand(i))
                            {
                                //set the self chess can't put the position
                                Chesslogic5.putChessFailed(i);
                                //remove the chess
                                upChess(i);
                            }
                            else//record the chess
                            {
                                //记录棋子
                                Chesslogic5.recordChessManual(i);
                            }
                        }
                        else//record the chess
                        {
                            //记录棋子
                            Chesslogic5.recordChessManual(i);
                        }
                    }
                }
                i++;
            }
        }
        else
        {
            Destroy(go_temp);
        }
        // Both flags are cleared on every release, allowing the next press.
        exist = false;
        down = false;
    }
    //remove chessman
    public static void upChess(int temp_Position)
    {
        // Removes both the stone object and the occupied mark, leaving the cell ready for another
        // placement.
        Destroy(go_Chess[temp_Position]);
        i_PositionState[temp_Position] = -1;
    }
    //put chessman
    public static void downChess(int temp_Position, bool temp_BlackOrWhite)
    {
        // Clones the templates made in Start into the down_Position cell, so this works only after
        // Start has run.
        if (temp_BlackOrWhite)
        {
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
        i_PositionState[temp_Position] = 0;
    }
    //compare the row & col result
    public void checkResult()
    {
        // For each index, compareQiAndGoal receives colour (true is black), row or column (true is
        // row) and i. A true result turns the label green; otherwise black labels revert to black
        // and white labels to white.
        for (int i = 0; i < 5; i++)
        {
            if (Chesslogic5.compareQiAndGoal(true, true, i))
            {
                text_BlackRowGoal[i].color = Color.green;
            }
            else
            {
                text_BlackRowGoal[i].color = Color.black;
            }

            if (Chesslogic5.compareQiAndGoal(true, false, i))
            {
                text_BlackColGoal[i].color = Color.green;
            }
            else
            {
                text_BlackColGoal[i].color = Color.black;
            }

            if (Chesslogic5.compareQiAndGoal(false, true, i))
            {
                text_WhiteRowGoal[i].color = Color.green;
            }
            else
            {
                text_WhiteRowGoal[i].color = Color.white;
            }

            if (Chesslogic5.compareQiAndGoal(false, false, i))
            {
                text_WhiteColGoal[i].color = Color.green;
            }
            else
            {
                text_WhiteColGoal[i].color = Color.white;
            }

        }
    }
    //judge whether arrived the goal,green goal return ture else no
    public bool finalResult()
    {
        // Reads the label colours set by checkResult instead of recomputing, and returns true only
        // when all 20 labels are green. updateChange calls checkResult earlier in the same frame,
        // so the colours are current.
        bool temp = true;
        for (int i = 0; i < 5; i++)
        {
            if (text_BlackRowGoal[i].color != Color.green || text_BlackColGoal[i].color != Color.green || text_WhiteRowGoal[i].color != Color.green || text_WhiteColGoal[i].color != Color.green)
            {
                temp = false;
            }
        }
        return temp;
    }
    //show the success or fail result
    public void showResult(bool temp_Result)
    {
        print("showResult");
        if (temp_Result)//true success
        {
            GameObject go_Success = Instantiate(Resources.Load("UI/prefab_Success", typeof(GameObject))) as GameObject;
            go_Success.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);
            go_Success.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;

            //update the chooselevel
            if (PlayerPrefs.GetInt("Unlock") == PlayerPrefs.GetInt("ChooseLevel"))
            {
                PlayerPrefs.SetInt("Unlock", PlayerPrefs.GetInt("ChooseLevel") + 1);
            }
        }
        else//no success
        {
            GameObject go_Fail = Instantiate(Resources.Load("UI/prefab_Fail", typeof(GameObject))) as GameObject;
            go_Fail.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);
            go_Fail.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
        }

        // The banner appears only on Android and only while isDeleteAd is not "Yes".
        if (!PlayerPrefs.HasKey("isDeleteAd")||(PlayerPrefs.HasKey("isDeleteAd")&&PlayerPrefs.GetString("isDeleteAd") != "Yes"))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Ad.showBanner();
            }
        }
    }
    //real time update
    void updateChange()
    {
        int i_Black = Chesslogic5.i_Black;
        int i_White = Chesslogic5.i_White;
        // Runs every frame while either count is 0 or more, so it stops once the end-of-game block
        // sets both to -1. The colour whose turn flag is current has its button disabled.
        if (i_Black >= 0 || i_White >= 0)
        {
            if (Chesslogic5.b_BlackOrWhite)//if it is black first
            {
                button_Black.interactable = false;
                button_White.interactable = true;
            }
            else
            {
                button_Black.interactable = true;
                button_White.interactable = false;
            }

            //play tell the chess number
            button_Black.transform.FindChild("Text_Black").GetComponent<Text>().text = i_Black.ToString();
            button_White.transform.FindChild("Text_White").GetComponent<Text>().text = i_White.ToString();
            //check the result
            checkResult();
        }
        //game over and show answer
        if (i_Black == 0 && i_White == 0)
        {
            // On the frame both counts reach zero, the labels read 0 and both buttons are enabled.
            // Both counts are then set to -1, so neither block runs again and showResult fires
            // once.
            button_Black.transform.FindChild("Text_Black").GetComponent<Text>().text = "0";
            button_White.transform.FindChild("Text_White").GetComponent<Text>().text = "0";
            button_Black.interactable = true;
            button_White.interactable = true;
            Chesslogic5.i_Black=Chesslogic5.i_White = -1;
            //judge whether arrived the goal,true show success,else show fail
            showResult(finalResult());
        }
    }
}
