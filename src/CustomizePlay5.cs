/*
 * Runs one custom 5x5 puzzle level. Start reads the saved level index, prepares Chesslogic5, and
 * initAll draws this level's starting stones, goal numbers and stone counts from
 * Customize_Level_Scene.l_Info. A press spawns a preview stone on a cell, dragging moves it to the
 * cell under the pointer, and releasing calls playChess. playChess swaps the preview for a real
 * stone and lets Chesslogic5 decide whether the stone stays or is undone. Every frame updateChange
 * copies Chesslogic5's counts and turn onto the two buttons, recolours goal labels, and once both
 * counts reach zero shows success or failure. Starting a level bumps a Bmob counter; success bumps
 * another and appends the level's objectId to a local XML file.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using cn.bmob.tools;
using cn.bmob.io;
using cn.bmob.http;
using cn.bmob.exception;
using UnityEngine.UI;
using cn.bmob.response;
using System.IO;
using System.Xml;
using cn.bmob.api;

public class CustomizePlay5 : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    /// <summary>
    /// Occupancy per cell, indexed like go_Position: -1 is empty and 0 holds a stone. It is static
    /// so the static upChess and downChess can change it.
    /// </summary>
    private static int[] i_PositionState = new int[25];
    private static int i_Level;
    /// <summary>
    /// Stone object drawn on each cell, kept parallel to i_PositionState so either array can be
    /// read for the same cell index.
    /// </summary>
    private static GameObject[] go_Chess = new GameObject[25];
    /// <summary>
    /// Static copy of go_Position, filled in Start, so the static downChess can find cells without
    /// an instance.
    /// </summary>
    public static GameObject[] down_Position = new GameObject[25];
    public Text[] text_BlackRowGoal = new Text[5];
    public Text[] text_BlackColGoal = new Text[5];
    public Text[] text_WhiteRowGoal = new Text[5];
    public Text[] text_WhiteColGoal = new Text[5];
    public GameObject[] go_Position = new GameObject[25];
    public Button button_Black;
    public Button button_White;
    public GameObject go_Black;
    public GameObject go_White;

    /// <summary>
    /// Preview stone that follows the pointer between press and release.
    /// </summary>
    private static GameObject go_temp;
    /// <summary>
    /// True while the preview sits over a board cell, so a release there becomes a move.
    /// </summary>
    private static bool exist = false;
    /// <summary>
    /// True from a press on a cell until playChess runs, which blocks a second preview during the
    /// same press.
    /// </summary>
    private static bool down = false;

    private static BmobUnity Bmob;

    /// <summary>
    /// Templates made in Start that the static downChess clones, since it cannot reach the instance
    /// prefabs.
    /// </summary>
    public static GameObject down_Black;
    public static GameObject down_White;
    /// <summary>
    /// Bmob table that both counter updates read and write.
    /// </summary>
    public const string TABLENAME = "customizeLevel";
    /// <summary>
    /// Set by getXMLPath before either save method runs; both save methods read this field rather
    /// than their argument.
    /// </summary>
    private string s_XMLPath;

    public void OnPointerDown(PointerEventData eventData)//实现PointerDown接口
    {
        // Only one preview can exist at a time; down stays true until playChess clears it.
        if (!down)
        {
            foreach (GameObject go in go_Position)
            {
                // Cells are matched by name, so each go_Position entry needs a unique name. The
                // preview colour follows b_BlackOrWhite, the side to move.
                if (eventData.pointerCurrentRaycast.gameObject.name.Equals(go.name))
                {
                    if (Chesslogic5.b_BlackOrWhite)
                    {
                        go_temp = GameObject.Instantiate(go_Black, transform.position, transform.rotation);
                        go_temp.transform.GetComponent<Image>().transform.SetParent(go.transform, false);//背景变为好友界面GrildLayoutGroup的一个子物体
                        go_temp.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;//图片在好友背景内的坐标为0，0，0在对应其下的矩阵位置
                    }
                    else
                    {
                        go_temp = GameObject.Instantiate(go_White, transform.position, transform.rotation);
                        go_temp.transform.GetComponent<Image>().transform.SetParent(go.transform, false);//背景变为好友界面GrildLayoutGroup的一个子物体
                        go_temp.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;//图片在好友背景内的坐标为0，0，0在对应其下的矩阵位置
                    }
                    exist = true;
                    down = true;
                }
            }
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        // exist is cleared first and set again only if the pointer is over a cell, so releasing
        // off the board makes playChess just destroy the preview.
        exist = false;
        foreach (GameObject go in go_Position)
        {
            if (down && eventData.pointerCurrentRaycast.gameObject != null && eventData.pointerCurrentRaycast.gameObject.name.Equals(go.name))//鼠标当前射向的当前鼠标停留的对象的名字等于标尺下的一个物体的名字
            {
                // With worldPositionStays false the preview keeps its zeroed local position, so it
                // snaps to the centre of the new cell.
                go_temp.transform.GetComponent<Image>().transform.SetParent(go.transform, false);//背景变为好友界面GrildLayoutGroup的一个子物体
                exist = true;
            }
        }
    }
    public void OnPointerUp(PointerEventData eventData)//实现PointerUp接口
    {
        playChess(eventData);
    }

    // Use this for initialization
    void Start()
    {


        // Sends Bmob SDK logging to print at TRACE level.
        BmobDebug.Register(print);
        BmobDebug.level = BmobDebug.Level.TRACE;

        // Needs a BmobUnity component on this same GameObject, and must run before initAll because
        // initAll calls updateStartCount.
        Bmob = gameObject.GetComponent<BmobUnity>();


        // Index stored by Button_CustomizeLevel; GetInt returns 0 if the key was never set.
        i_Level = PlayerPrefs.GetInt("CustomizeLevel");
        // Chesslogic5 gets mode 4 and is initialised before initAll loads this level's stones,
        // goals and counts into it.
        Chesslogic5.i_Mode = 4;
        Chesslogic5.init();

        initAll();

        // Templates for downChess, created at this object's position and not parented to any cell.
        down_Black = GameObject.Instantiate(go_Black, transform.position, transform.rotation);//获取自身坐标
        down_White = GameObject.Instantiate(go_White, transform.position, transform.rotation);//获取自身坐标
        for (int i = 0; i < 25; i++)
        {
            down_Position[i] = go_Position[i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        // On Android the back button (Escape) hides the banner and returns to the level list.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Ad.hideBanner();
                Application.LoadLevel("Customize_Level_Scene");
            }
        }

        // Polled every frame, so the buttons and goal colours follow changes made to Chesslogic5
        // anywhere.
        updateChange();
    }

    public void initAll()//初始化题目
    {
        // In initPosition, code 0 places black and 1 places white; any other value leaves the cell
        // empty (-1). Each placed stone is registered in Chesslogic5 and drawn.
        for (int i = 0; i < 25; i++)
        {
            i_PositionState[i] = -1;
            if (Customize_Level_Scene.l_Info[i_Level].initPosition[i] == 0)
            {
                Chesslogic5.initPosition(true, i);

                go_Chess[i] = GameObject.Instantiate(go_Black, transform.position, transform.rotation);//获取自身坐标
                go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go_Position[i].transform, false);//背景变为好友界面GrildLayoutGroup的一个子物体
                go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;//图片在好友背景内的坐标为0，0，0在对应其下的矩阵位置

                i_PositionState[i] = 0;
            }
            else if (Customize_Level_Scene.l_Info[i_Level].initPosition[i] == 1)
            {
                Chesslogic5.initPosition(false, i);

                go_Chess[i] = GameObject.Instantiate(go_White, transform.position, transform.rotation);//获取自身坐标
                go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go_Position[i].transform, false);//背景变为好友界面GrildLayoutGroup的一个子物体
                go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;//图片在好友背景内的坐标为0，0，0在对应其下的矩阵位置

                i_PositionState[i] = 0;
            }
        }
        // Each of the five rows and five columns has a black goal and a white goal. Each goal is
        // copied into Chesslogic5 and shown in its label.
        for (int i = 0; i < 5; i++)
        {
            int iTemp = Customize_Level_Scene.l_Info[i_Level].BlackRowGoal[i];
            Chesslogic5.i_BlackRowGoal[i] = iTemp;
            text_BlackRowGoal[i].text = iTemp.ToString();

            iTemp = Customize_Level_Scene.l_Info[i_Level].BlackColGoal[i];
            Chesslogic5.i_BlackColGoal[i] = iTemp;
            text_BlackColGoal[i].text = iTemp.ToString();

            iTemp = Customize_Level_Scene.l_Info[i_Level].WhiteRowGoal[i];
            Chesslogic5.i_WhiteRowGoal[i] = iTemp;
            text_WhiteRowGoal[i].text = iTemp.ToString();

            iTemp = Customize_Level_Scene.l_Info[i_Level].WhiteColGoal[i];
            Chesslogic5.i_WhiteColGoal[i] = iTemp;
            text_WhiteColGoal[i].text = iTemp.ToString();
        }
        // blackChess and whiteChess are parsed through their string form, so each must print as an
        // integer.
        int i_BlackChess = int.Parse(Customize_Level_Scene.l_Info[i_Level].blackChess.ToString());
        int i_WhiteChess = int.Parse(Customize_Level_Scene.l_Info[i_Level].whiteChess.ToString());
        Chesslogic5.i_Black = i_BlackChess;
        button_Black.transform.FindChild("Text_Black").GetComponent<Text>().text = i_BlackChess.ToString();
        Chesslogic5.i_White = i_WhiteChess;
        button_White.transform.FindChild("Text_White").GetComponent<Text>().text = i_WhiteChess.ToString();
        // The side with more stones moves first, and black wins a tie: for example, 3 black and 3
        // white gives black first. The button of the side to move is disabled to mark the turn.
        if (Chesslogic5.i_Black >= Chesslogic5.i_White)
        {
            Chesslogic5.b_BlackOrWhite = true;//true黑先
            button_Black.interactable = false;
        }
        else
        {
            Chesslogic5.b_BlackOrWhite = false;//false白先
            button_White.interactable = false;
        }
        // Counts this attempt in the cloud. The request is asynchronous and does not block setup.
        updateStartCount();
    }

    public void playChess(PointerEventData eventData)
    {
        // exist is true only when the last press or drag ended over a cell.
        if (exist)
        {
            // i tracks the index of go in go_Position, so the increment must stay at the end of
            // the loop and run for non-matching cells too.
            int i = 0;
            foreach (GameObject go in go_Position)
            {
                if (eventData.pointerCurrentRaycast.gameObject.name.Equals(go.name))//鼠标当前射向的当前鼠标停留的对象的名字等于标尺下的一个物体的名字
                {
                    // The preview is removed either way; an occupied cell (state 0) gets no new
                    // stone.
                    GameObject.Destroy(go_temp);

                    if (i_PositionState[i] == -1)
                    {
                        // putBlackOrWhite chooses the colour: true draws black, false draws white.
                        if (Chesslogic5.putBlackOrWhite())
                        {
                            go_Chess[i] = GameObject.Instantiate(go_Black, transform.position, transform.rotation);//获取自身坐标
                            go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go.transform, false);//背景变为好友界面GrildLayoutGroup的一个子物体
                            go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;//图片在好友背景内的坐标为0，0，0在对应其下的矩阵位置
                        }
                        else
                        {
                            go_Chess[i] = GameObject.Instantiate(go_White, transform.position, transform.rotation);//获取自身坐标
                            go_Chess[i].transform.GetComponent<Image>().transform.SetParent(go_Position[i].transform, false);//背景变为好友界面GrildLayoutGroup的一个子物体
                            go_Chess[i].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;//图片在好友背景内的坐标为0，0，0在对应其下的矩阵位置
                        }
                        // The cell is marked occupied and given to Chesslogic5 first. If checkTiZi
                        // holds, or isNoHand does not, the move is recorded; otherwise
                        // putChessFailed reverts it in Chesslogic5 and upChess removes the drawn
                        // stone.
                        i_PositionState[i] = 0;
                        print("OK");
                        Chesslogic5.putChess(i);

                        if (Chesslogic5.checkTiZi(i))
                        {
                            Chesslogic5.recordChessManual(i);
                        }
                        else
                        {
                            if (Chesslogic5.isNoHand(i))
                            {
                                Chesslogic5.putChessFailed(i);
                                upChess(i);
                            }
                            else
                            {
                                Chesslogic5.recordChessManual(i);
                            }
                        }
                    }
                }
                i++;
            }
        }
        else
        {
            GameObject.Destroy(go_temp);
        }
        // Reset on every release so the next press can spawn a preview.
        exist = false;//恢复exist
        down = false;
    }

    /// <summary>
    /// Static so it can be called without an instance. It destroys the cell's stone and marks the
    /// cell empty.
    /// </summary>
    public static void upChess(int temp_Position)
    {
        GameObject.Destroy(go_Chess[temp_Position]);
        i_PositionState[temp_Position] = -1;
    }
    /// <summary>
    /// Draws a stone on a cell from the down_Black or down_White template and marks the cell
    /// occupied. It needs Start to have filled down_Position and both templates first.
    /// </summary>
    public static void downChess(int temp_Position, bool temp_BlackOrWhite)
    {
        if (temp_BlackOrWhite)
        {
            go_Chess[temp_Position] = GameObject.Instantiate(down_Black);
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.SetParent(down_Position[temp_Position].transform, false);//背景变为好友界面GrildLayoutGroup的一个子物体
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;//图片在好友背景内的坐标为0，0，0在对应其下的矩阵位置
        }
        else
        {
            go_Chess[temp_Position] = GameObject.Instantiate(down_White);
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.SetParent(down_Position[temp_Position].transform, false);//背景变为好友界面GrildLayoutGroup的一个子物体
            go_Chess[temp_Position].transform.GetComponent<Image>().transform.localPosition = Vector3.zero;//图片在好友背景内的坐标为0，0，0在对应其下的矩阵位置
        }
        i_PositionState[temp_Position] = 0;
    }

    public void checkResult()
    {
        // A goal label turns green when compareQiAndGoal reports that its row or column matches.
        // Otherwise it goes back to its base colour: black for black goals, white for white goals.
        for (int i = 0; i < 5; i++)
        {
            if (Chesslogic5.compareQiAndGoal(true, true, i))//黑 行
            {
                text_BlackRowGoal[i].color = Color.green;
            }
            else
            {
                text_BlackRowGoal[i].color = Color.black;
            }
            if (Chesslogic5.compareQiAndGoal(true, false, i))//黑 列
            {
                text_BlackColGoal[i].color = Color.green;
            }
            else
            {
                text_BlackColGoal[i].color = Color.black;
            }
            if (Chesslogic5.compareQiAndGoal(false, true, i))//白 行
            {
                text_WhiteRowGoal[i].color = Color.green;
            }
            else
            {
                text_WhiteRowGoal[i].color = Color.white;
            }
            if (Chesslogic5.compareQiAndGoal(false, false, i))//白 列
            {
                text_WhiteColGoal[i].color = Color.green;
            }
            else
            {
                text_WhiteColGoal[i].color = Color.white;
            }
        }
    }

    public bool finalResult()
    {
        // True only if all twenty labels are green, so checkResult must run first; updateChange
        // calls it in the same frame just before.
        bool temp_bool = true;
        for (int i = 0; i < 5; i++)
        {
            if (text_BlackRowGoal[i].color != Color.green || text_BlackColGoal[i].color != Color.green || text_WhiteRowGoal[i].color != Color.green || text_WhiteColGoal[i].color != Color.green)
            {
                temp_bool = false;
            }
        }
        return temp_bool;
    }

    public void showResult(bool temp_Result)
    {
        if (temp_Result)
        {
            // On success the cloud success counter is incremented, the success prefab is centred
            // on the Canvas, and the level id is written to XML.
            updateSuccessCount();

            GameObject success = Instantiate(Resources.Load("UI/prefab_CustomizeSuccess", typeof(GameObject))) as GameObject;
            success.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);//背景变为好友界面GrildLayoutGroup的一个子物体
            success.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;//图片在好友背景内的坐标为0，0，0在对应其下的矩阵位置

            getXMLPath();
        }
        else
        {
            GameObject fail = Instantiate(Resources.Load("UI/prefab_CustomizeFail", typeof(GameObject))) as GameObject;
            fail.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);//背景变为好友界面GrildLayoutGroup的一个子物体
            fail.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;//图片在好友背景内的坐标为0，0，0在对应其下的矩阵位置
        }

        // The banner ad appears on Android unless isDeleteAd is stored as "Yes".
        if (!(PlayerPrefs.HasKey("isDeleteAd") && PlayerPrefs.GetString("isDeleteAd") == "Yes"))
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Ad.showBanner();
            }
        }

        foreach (string objectId in Customize_Level_Scene.l_LevelObjectId)
        {
            if (Customize_Level_Scene.l_Info[i_Level].objectId == objectId)
            {//如果是默认题库，则不加入数据库
                return;
            }
        }

    }


    private void updateChange()
    {
        // A count of -1 means the result was already shown; both checks below are then false and
        // the method does nothing.
        int i_Black = Chesslogic5.i_Black, i_White = Chesslogic5.i_White;//只是为了减少访问次数

        // While either count is non-negative, the counts are shown, the button of the side to move
        // is disabled, and the goal colours are refreshed.
        if (i_Black >= 0 || i_White >= 0)
        {
            if (Chesslogic5.b_BlackOrWhite)
            {
                button_Black.interactable = false;
                button_White.interactable = true;
            }
            else
            {
                button_Black.interactable = true;
                button_White.interactable = false;
            }
            button_Black.transform.FindChild("Text_Black").GetComponent<Text>().text = i_Black.ToString();
            button_White.transform.FindChild("Text_White").GetComponent<Text>().text = i_White.ToString();

            checkResult();
        }

        // For example, when both counts reach 0 the labels show 0, both buttons are enabled, and
        // the counts become -1 so showResult runs once only.
        if (i_Black == 0 && i_White == 0)
        {
            button_Black.transform.FindChild("Text_Black").GetComponent<Text>().text = "0";
            button_White.transform.FindChild("Text_White").GetComponent<Text>().text = "0";
            button_Black.interactable = true;
            button_White.interactable = true;
            Chesslogic5.i_Black = Chesslogic5.i_White = -1;

            showResult(finalResult());
        }
    }


    private void updateStartCount()
    {//实现闯关次数的统计 将数据更新至云端保存

        // Fetches the row by the level's objectId, then writes startCount+1 in a second request
        // from inside the first callback. An error at either step is printed and ends the chain.
        int temp_StartCount = 0;

        print("当前选关" + i_Level);

        Bmob.Get<CustomizeLevel>(TABLENAME, Customize_Level_Scene.l_Info[i_Level].objectId, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            temp_StartCount = int.Parse(resp.startCount.ToString());
            print(temp_StartCount);

            CustomizeLevel p2 = new CustomizeLevel();
            p2.startCount = temp_StartCount + 1;
            Bmob.Update(TABLENAME, Customize_Level_Scene.l_Info[i_Level].objectId, p2, (resp2, exception2) =>
            {
                if (exception2 != null)
                {
                    print("修改失败, 失败原因为： " + exception2.Message);
                    return;
                }
                print("修改成功, @" + resp2.updatedAt);
            });
        });
    }



    private void updateSuccessCount()
    {//实现闯关成功次数的统计 将数据更新至云端保存

        // Same read-then-update pattern as updateStartCount, applied to successCount, with nothing
        // printed on success.
        int temp_SuccessCount = 0;

        print("当前选关" + i_Level);

        Bmob.Get<CustomizeLevel>(TABLENAME, Customize_Level_Scene.l_Info[i_Level].objectId, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }

            temp_SuccessCount = int.Parse(resp.successCount.ToString());

            CustomizeLevel p2 = new CustomizeLevel();
            p2.successCount = temp_SuccessCount + 1;
            Bmob.Update(TABLENAME, Customize_Level_Scene.l_Info[i_Level].objectId, p2, (resp2, exception2) =>
            {
                if (exception2 != null)
                {
                    print("修改失败, 失败原因为： " + exception2.Message);
                    return;
                }
            });
        });
    }


    public void getXMLPath()
    {
        // Android uses persistentDataPath and other platforms use streamingAssetsPath. The chosen
        // path is stored in s_XMLPath before the matching save runs.
        if (Application.platform == RuntimePlatform.Android)
        {
            s_XMLPath = Application.persistentDataPath + "/CustomizeLevel.xml";
        }
        else
        {
            s_XMLPath = Application.streamingAssetsPath + "/CustomizeLevel.xml";
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            saveXML_android(s_XMLPath);
        }
        else
        {
            saveXML(s_XMLPath);
        }
    }
    private void saveXML_android(string s_FilePath)
    {
        // Loads the existing file and appends an ObjectId element with this level's objectId under
        // the CustomizeLevel root, then saves to the same path. A missing file makes Load throw; a
        // null XmlResolver stops external resources being resolved.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(s_XMLPath);

        XmlNode root = xmlDoc.SelectSingleNode("CustomizeLevel");

        //创建ObjectId的XML节点
        XmlElement ObjectId = xmlDoc.CreateElement("ObjectId");
        ObjectId.InnerText = Customize_Level_Scene.l_Info[i_Level].objectId.ToString();
        root.AppendChild(ObjectId);

        xmlDoc.AppendChild(root);
        xmlDoc.Save(s_XMLPath);
    }
    private void saveXML(string s_FilePath)
    {
        print(File.Exists(s_XMLPath) + " " + s_XMLPath);
        // Unlike the Android path, a missing file here is skipped with no change.
        if (File.Exists(s_XMLPath))
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(s_XMLPath);

            XmlNode root = xmlDoc.SelectSingleNode("CustomizeLevel");

            //创建ObjectId的XML节点
            XmlElement ObjectId = xmlDoc.CreateElement("ObjectId");
            ObjectId.InnerText = Customize_Level_Scene.l_Info[i_Level].objectId.ToString();
            root.AppendChild(ObjectId);

            xmlDoc.AppendChild(root);
            xmlDoc.Save(s_XMLPath);
        }
    }

    private void saveXML(WWW www)
    {

        // Overload that parses the XML from the downloaded text instead of a file, then appends
        // the same ObjectId element.
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(www.text);
        XmlNode root = xmlDoc.SelectSingleNode("CustomizeLevel");

        //创建ObjectId的XML节点
        XmlElement ObjectId = xmlDoc.CreateElement("ObjectId");
        ObjectId.InnerText = Customize_Level_Scene.l_Info[i_Level].objectId.ToString();
        root.AppendChild(ObjectId);

        xmlDoc.AppendChild(root);
        xmlDoc.Save(www.text);
    }
}
