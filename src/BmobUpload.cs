/*
 * Drives the dialog that publishes a player-made puzzle to a Bmob table. Start wires the two
 * buttons, turns on SDK trace logging and fills the author field from PlayerPrefs. okSubmit checks
 * both fields, then uploadNew copies the board from CreateDate's static arrays and the recorded
 * moves from Chesslogic5 into a CustomizeLevel row and creates it asynchronously. A confirmed
 * create loads the start scene, while a failure only prints a log line and leaves the dialog open.
 * search reads the table ordered by startCount in pages of 1000 rows.
 */
using UnityEngine;
using cn.bmob.io;
using cn.bmob.http;
using cn.bmob.api;
using cn.bmob.exception;
using cn.bmob.response;
using cn.bmob.tools;
using System.Text;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;

public class BmobUpload : MonoBehaviour
{
    public InputField inputfield_LevelName, inputfield_AuthorName;
    public Button button_Cancel, button_Submit;

    private string s_AuthorName;
    /// <summary>
    /// Looked up in Start from a BmobUnity component on this same GameObject. It is static, so a
    /// later dialog's Start replaces it, and Create or Find throw a null reference if the component
    /// is absent.
    /// </summary>
    static BmobUnity Bmob = null;

    public const string TABLENAME = "customizeLevel";
    /// <summary>
    /// Zero-based page used by search as Skip(i_Page * 1000). It is static, so its value carries
    /// over between dialog instances.
    /// </summary>
    static int i_Page = 0;

    // Use this for initialization
    void Start()
    {
        if (button_Cancel != null)
        {
            button_Cancel.onClick.AddListener(cancelSubmit);
        }

        if (button_Submit != null)
        {
            button_Submit.onClick.AddListener(okSubmit);
        }

        // Routes SDK debug output to Unity's print at TRACE level.
        BmobDebug.Register(print);
        BmobDebug.level = BmobDebug.Level.TRACE;
        Bmob = gameObject.GetComponent<BmobUnity>();
        // Prefills the author with the value okSubmit stored on an earlier submit.
        if (PlayerPrefs.HasKey("AuthorName"))
        {
            inputfield_AuthorName.text = PlayerPrefs.GetString("AuthorName");
        }
    }

    void Update ()
    {
        // On Android the back key closes the dialog by destroying its GameObject, the same as
        // Cancel.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            Destroy(this.gameObject);
        }
    }

    //进行上传
    void uploadNew()
    {
        CustomizeLevel p = new CustomizeLevel();
        p.level_Name = inputfield_LevelName.text;
        p.author_Name = inputfield_AuthorName.text;

        List<int> i_PositionList = new List<int>();
        // Copies the 25 cells of the 5x5 board into a list, because the row stores lists. Cell
        // values come from InitPosition: -1 is empty, 0 is black and 1 is white.
        for (int i = 0; i < 25; i++)
        {
            i_PositionList.Add(CreateDate.i_InitPosition[i]);
        }
        p.initPosition = i_PositionList;

        List<int> i_BlackRowGoalList = new List<int>();
        List<int> i_BlackColGoalList = new List<int>();
        List<int> i_WhiteRowGoalList = new List<int>();
        List<int> i_WhiteColGoalList = new List<int>();

        // Copies five row goals and five column goals for each colour.
        for (int i = 0; i < 5; i++)
        {
            i_BlackRowGoalList.Add(CreateDate.i_BlackRowGoal[i]);
            i_BlackColGoalList.Add(CreateDate.i_BlackColGoal[i]);
            i_WhiteRowGoalList.Add(CreateDate.i_WhiteRowGoal[i]);
            i_WhiteColGoalList.Add(CreateDate.i_WhiteColGoal[i]);
        }
        p.BlackRowGoal = i_BlackRowGoalList;
        p.BlackColGoal = i_BlackColGoalList;
        p.WhiteRowGoal = i_WhiteRowGoalList;
        p.WhiteColGoal = i_WhiteColGoalList;

        List<int> i_listPath = new List<int>();
        // The answer is the board positions in the order Chesslogic5 recorded the moves. An empty
        // record list uploads an empty path.
        foreach (RecordChess recordChess in Chesslogic5.list_RecordChess)
        {
            i_listPath.Add(recordChess.getChessPosition());
        }
        p.answerPath = i_listPath;

        p.blackChess = new BmobInt(CreateDate.i_BlackChess);
        p.whiteChess = new BmobInt(CreateDate.i_WhiteChess);
        // Play counters start at zero for a new level.
        p.startCount = new BmobInt(0);
        p.successCount = new BmobInt(0);
        p.order = new BmobInt(0);
        // The callback runs later. Returning on failure leaves the dialog open so the user can
        // press Submit again.
        Bmob.Create(TABLENAME, p, new BmobCallback<CreateCallbackData>((resp, exception) => {
            if (exception != null)
            {
                print("保存失败, 失败原因为： " + exception.Message);
                return;
            }
            print("保存成功, @" + resp.createdAt);
                // The editor is left only after the server has confirmed the row.
                Application.LoadLevel ("Start_Scene");
        }));
    }

    //使用搜索的功能来存储数据
    void search()
    {
        BmobQuery BQ = new BmobQuery();
        // Most-started levels come first. Limit and Skip request page i_Page, so page 2 skips 2000
        // rows and returns up to 1000.
        BQ.OrderByDescending("startCount");
        BQ.Limit(1000);
        print(i_Page);
        BQ.Skip(i_Page * 1000);
        Bmob.Find<CustomizeLevel>(TABLENAME, BQ, new BmobCallback<QueryCallbackData<CustomizeLevel>>((resp, exception) => {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                return;
            }
            List<CustomizeLevel> results = resp.results;
            // A full page means more rows may follow, so the next page is requested from inside
            // the callback. A shorter page ends the chain, and the results are not stored.
            if (results.Count == 1000)
            {
                print(i_Page);
                i_Page++;
                search();
            }
        }));
    }

    void cancelSubmit()
    {
        Destroy(this.gameObject);
    }

    void okSubmit()
    {
        // Validation reads the InputField's child objects by name, so the prefab needs children
        // called Text and Placeholder. An empty field turns its placeholder red and returns before
        // anything is saved or uploaded.
        if (inputfield_LevelName.transform.FindChild("Text").GetComponent<Text>().text == string.Empty)
        {
            inputfield_LevelName.transform.FindChild("Placeholder").GetComponent<Text>().color = Color.red;
            return;
        }
        if (inputfield_AuthorName.transform.FindChild("Text").GetComponent<Text>().text == string.Empty)
        {
            inputfield_AuthorName.transform.FindChild("Placeholder").GetComponent<Text>().color = Color.red;
            return;
        }
        // The author name is saved before the upload starts, so it is kept even if the upload
        // fails.
        PlayerPrefs.SetString("AuthorName", inputfield_AuthorName.text);
        uploadNew();
    }
}
