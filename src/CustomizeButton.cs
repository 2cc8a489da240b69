/*
 * Wires the bottom buttons of the custom-puzzle play screen and gates the answer display behind
 * ads and a growing cooldown kept in PlayerPrefs. showAnswer updates the counters, starts an ad on
 * Android and sets b_Answering. Update then polls the Ad state flags and, once one is set, clears
 * them and creates the answer prefab under Canvas. showTime runs every frame while no answer
 * prefab exists and counts down to answerNextTime, keeping the answer button disabled until then.
 * When isDeleteAd is "Yes", the ad path and the cooldown are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

// 功    能:自定义棋谱底部共用按钮
public class CustomizeButton : MonoBehaviour
{

    // 是否为正在正答
    private bool b_Answering;

    /// <summary>
    /// Any of these may be left unassigned on a given screen; Start only hooks up the ones that are
    /// set.
    /// </summary>
    public Button button_Back;
    public Button button_Cancel;
    public Button button_Clear;
    public Button button_Answer;
    public Button button_Replay;
    public Button button_ReAnswer;

    // 分
    private int i_Minutes;
    // 秒
    private int i_Seconds;

    /// <summary>
    /// Shows the remaining cooldown as minutes and seconds, or nothing once it has expired.
    /// </summary>
    public Text t_Time;

    // Use this for initialization
    void Start()
    {
        if (button_Back != null)
            button_Back.onClick.AddListener(() => backLevelChoose());
        if (button_Cancel != null)
            button_Cancel.onClick.AddListener(() => cancelChess());
        if (button_Clear != null)
            button_Clear.onClick.AddListener(() => chessClear());
        if (button_Answer != null)
            button_Answer.onClick.AddListener(() => showAnswer());
        // Replay reloads the same scene as Clear.
        if (button_Replay != null)
            button_Replay.onClick.AddListener(() => chessClear());
        if (button_ReAnswer != null)
            button_ReAnswer.onClick.AddListener(() => reAnswer());
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (b_Answering)
            {
                // b_Answering is cleared first, so one request produces only one answer panel. The
                // same two Ad calls that showAnswer makes before showing an ad are then repeated
                // here.
                if (Ad.returnShowVideoState() || Ad.returnSpotAdState())
                {
                    b_Answering = false;
                    Ad.setShowVideoState();
                    Ad.setStopAdState();
                    GameObject go_Answer = Instantiate(Resources.Load("UI/prefab_CustomizeAnswer", typeof(GameObject))) as GameObject;
                    // Parenting with worldPositionStays false and a zero local position centers
                    // the panel on the Canvas.
                    go_Answer.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);
                    go_Answer.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                }
            }
        }
        // Runs every frame on every platform, not only on Android.
        showTime();
    }

    // 返回关卡选择界面
    void backLevelChoose()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The banner is hidden before leaving, and only on Android.
            Ad.hideBanner();
        }
        Application.LoadLevel("Customize_Level_Scene");
    }

    // 取消下子
    void cancelChess()
    {
        // Undo is left entirely to Chesslogic5.
        Chesslogic5.cancelChess();
    }

    // 重下本局
    void chessClear()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Ad.hideBanner();
        }
        Application.LoadLevel("CustomizePlay5");
    }

    // 显示答案
    void showAnswer()
    {
        // A missing key or any value other than "Yes" takes the ad route.
        if (!PlayerPrefs.HasKey("isDeleteAd") || PlayerPrefs.GetString("isDeleteAd") != "Yes")
        {
            Ad.setShowVideoState();
            Ad.setStopAdState();
            // 没答题时
            if (!PlayerPrefs.HasKey("adTime"))
            {
                // First request ever: the window starts now, the count is 1 and the next answer
                // unlocks in 5 minutes.
                PlayerPrefs.SetString("adTime", DateTime.Now.ToString());
                PlayerPrefs.SetInt("answerCount", 1);
                PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddMinutes(5).ToString());
            }
            else
            {
                System.DateTime dt1 = System.Convert.ToDateTime(PlayerPrefs.GetString("adTime"));
                System.DateTime dt2 = System.DateTime.Now;

                // Hours since the window started. The window is reset only after more than 23
                // hours, so counts build up within one window measured from its first request.
                double temp_dt1 = new System.TimeSpan(dt2.Ticks).Subtract(new System.TimeSpan(dt1.Ticks)).TotalHours;
                // 大于23个小时
                if (temp_dt1 > 23)
                {
                    PlayerPrefs.SetString("adTime", DateTime.Now.ToString());
                    PlayerPrefs.SetInt("answerCount", 1);
                    PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddMinutes(5).ToString());
                }
                else
                {
                    // The count read here is the value before this request. A second request reads
                    // 1, stores 2 and sets 10 minutes. A third reads 2 and sets 20 minutes. Any
                    // later request sets 30 minutes. The waits run 5, 10, 20, then 30 minutes.
                    int temp_AnswerCount = PlayerPrefs.GetInt("answerCount");
                    PlayerPrefs.SetInt("answerCount", temp_AnswerCount + 1);
                    if (temp_AnswerCount == 1)
                    {
                        PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddMinutes(10).ToString());
                    }
                    else if (temp_AnswerCount == 2)
                    {
                        PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddMinutes(20).ToString());
                    }
                    else if (temp_AnswerCount >= 3)
                    {
                        PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddMinutes(30).ToString());
                    }
                }
            }
            
            // On other platforms the counters and cooldown are updated, but no ad is shown and no
            // answer is created.
            if (Application.platform == RuntimePlatform.Android)
            {
                b_Answering = true;
                // The count is 1 only on the first request of a window, which shows a video; later
                // requests show a spot ad.
                if (PlayerPrefs.GetInt("answerCount") == 1)
                {
                    Ad.showVideo();
                }
                else
                {
                    Ad.showSpotAd();
                }
            }
        }
        else if (PlayerPrefs.GetString("isDeleteAd") == "Yes")
        {
            // Without ads, the answer panel is created at once with no cooldown.
            GameObject go_Answer = Instantiate(Resources.Load("UI/prefab_CustomizeAnswer", typeof(GameObject))) as GameObject;
            go_Answer.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);
            go_Answer.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
        }
    }

    // 显示时间
    void showTime()
    {
        // The clone is looked up by its instantiated name; while the answer panel is open the
        // countdown is left frozen.
        if (!GameObject.Find("prefab_CustomizeAnswer(Clone)"))
        {
            if (PlayerPrefs.GetString("isDeleteAd") != "Yes")
            {
                // answerCount exists only after showAnswer has run at least once, so
                // answerNextTime can be parsed from here on.
                if (PlayerPrefs.HasKey("answerCount"))
                {
                    // 计算时间差
                    System.DateTime dt1 = System.Convert.ToDateTime(PlayerPrefs.GetString("answerNextTime"));
                    System.DateTime dt2 = System.DateTime.Now;
                    System.TimeSpan ts1 = new System.TimeSpan(dt1.Ticks);
                    System.TimeSpan ts2 = new System.TimeSpan(dt2.Ticks);
                    System.TimeSpan ts3 = ts1.Subtract(ts2);

                    // 显示分钟
                    i_Minutes = (int)(ts3.TotalSeconds / 60);
                    // 显示秒数
                    i_Seconds = (int)(ts3.TotalSeconds % 60);

                    t_Time.text = i_Minutes.ToString() + " : " + i_Seconds.ToString();

                    // The button is disabled first and re-enabled below only once the remaining
                    // time reaches zero or less, which also clears any negative reading.
                    button_Answer.interactable = false;

                    if (ts3.TotalSeconds <= 0)
                    {
                        t_Time.text = null;
                        button_Answer.interactable = true;
                    }
                }
            }
            else if (PlayerPrefs.GetString("isDeleteAd") == "Yes")
            {
                // Ad-free players see no countdown and can always ask for the answer.
                t_Time.text = null;
                button_Answer.interactable = true;
            }

        }
    }

    // 重做答题
    void reAnswer()
    {
        // The old panel is destroyed and a fresh one created. Its Start then clears the move lists
        // and resets the step, so the replay starts over.
        Destroy(GameObject.Find("prefab_CustomizeAnswer(Clone)"));
        GameObject go_Answer = Instantiate(Resources.Load("UI/prefab_CustomizeAnswer", typeof(GameObject))) as GameObject;
        go_Answer.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);
        go_Answer.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
    }
}
