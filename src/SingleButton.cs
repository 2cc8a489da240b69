 /*
  * Wires the level screen's buttons to scene loads, undo, the answer panel and a support purchase,
  * and gates the answer behind a cooldown kept in PlayerPrefs. showAnswer records the request time
  * and the next allowed time, and on Android sets b_Answering before calling Ad; Update then polls
  * the two Ad state flags and, once either is set, creates the answer prefab under Canvas.
  * showTime runs every frame, turns the stored answerNextTime into a countdown and keeps
  * button_Answer locked until it expires. Once the isDeleteAd key holds "Yes", which orderQuery
  * writes after a "SUCCESS" pay state, both the gate and the countdown are skipped.
  */
 using UnityEngine;
using UnityEngine.UI;
using System;

public class SingleButton : MonoBehaviour
{
    private bool b_Answering = false;//标记是否正在看答案广告,确保只有看了广告后才能看到答案

    public Button button_Back;
    public Button button_Cancel;
    public Button button_Clear;
    public Button button_Answer;
    public Button buttton_Continue;
    public Button button_Replay;
    public Button button_ReAnswer;
    public Button button_CloseHTP;
    public Button button_CloseSupport;
    public Button button_Support;

    int i_Minutes = 0;
    int i_Seconds = 0;

    public Text t_Time;

    /// <summary>
    /// A listener is attached only when its field is set, so a scene object may leave any of these
    /// fields empty. button_Replay shares chessClear with button_Clear, so both reload the play
    /// scene.
    /// </summary>
    void Start()
    {
        if (button_Back != null)
        {
            button_Back.onClick.AddListener(backLevelChoose);
        }
        if (button_Cancel != null)
        {
            button_Cancel.onClick.AddListener(cancelChess);
        }
        if (button_Clear != null)
        {
            button_Clear.onClick.AddListener(chessClear);
        }
        if (button_Answer != null)
        {
            button_Answer.onClick.AddListener(showAnswer);
        }
        if (buttton_Continue != null)
        {
            buttton_Continue.onClick.AddListener(levelContinue);
        }
        if (button_Replay != null)
        {
            button_Replay.onClick.AddListener(chessClear);
        }
        if(button_ReAnswer != null)
        {
            button_ReAnswer.onClick.AddListener(reAnswer);
        }
        if(button_CloseHTP != null)
        {
            button_CloseHTP.onClick.AddListener(closeHTP);
        }
        if(button_CloseSupport != null)
        {
            button_CloseSupport.onClick.AddListener(closeSupport);
        }
        if(button_Support != null)
        {
            button_Support.onClick.AddListener(supportAuthor);
        }

    }
    void Update()
    {
        //whether has watch the video
        if (Application.platform == RuntimePlatform.Android)
        {
            if (b_Answering == true)
            {
                // Either flag ends the wait. b_Answering is cleared first so this block does not
                // fire again on the next frame, and the two Ad setter calls match the ones
                // showAnswer makes before a request.
                if (Ad.returnShowVideoState() || Ad.returnSpotAdState())//has watch the video or spotAd
                {
                    b_Answering = false;

                    Ad.setShowVideoState();
                    Ad.setStopAdState();
                    //show the answer
                    GameObject go_Answer = Instantiate(Resources.Load("UI/prefab_Answer", typeof(GameObject))) as GameObject;
                    // The answer prefab is reparented under the object named Canvas with
                    // worldPositionStays false, then centred at local zero. The same steps recur
                    // in showAnswer and reAnswer.
                    go_Answer.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);
                    go_Answer.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
                }
            }
        }
        // Runs on every platform each frame, not only on Android.
        showTime();
    }
    //return to levelchoose
    void backLevelChoose()
    {
        if (Application.platform == RuntimePlatform.Android)//destory the banner
        {
            Ad.hideBanner();
        }
        Application.LoadLevel("Level_Choose_Scene");
    }
    //cancel the chessman
    void cancelChess()
    {
        Chesslogic5.cancelChess();
    }
    //dealete all chessman
    void chessClear()
    {
        if (Application.platform == RuntimePlatform.Android)//destory the banner
        {
            Ad.hideBanner();
        }
        // The board is cleared by reloading Play5_Scene, because SinglePlay5.Start calls
        // Chesslogic5.init and reloads the level from XML.
        Application.LoadLevel("Play5_Scene");
    }
    //show the chess answer
    void showAnswer()
    {
        // The ad path runs when isDeleteAd is absent or holds anything but "Yes"; the else-if
        // below covers exactly "Yes". On Android, the first request in a cycle calls Ad.showVideo
        // and later ones call Ad.showSpotAd.
        if (!PlayerPrefs.HasKey("isDeleteAd") || (PlayerPrefs.HasKey("isDeleteAd")&&PlayerPrefs.GetString("isDeleteAd")!="Yes"))
        {
            //after video
            Ad.setShowVideoState();
            Ad.setStopAdState();

            // A cycle starts on the first request, or when more than 23 hours have passed since
            // adTime. It sets the count to 1 and the next allowed time to 5 minutes ahead. adTime
            // is rewritten only here and in the reset below, so the 23-hour window counts from a
            // cycle's first request.
            if (!PlayerPrefs.HasKey("adTime"))//first enter the answer
            {
                PlayerPrefs.SetString("adTime", DateTime.Now.ToString());
                PlayerPrefs.SetInt("answerCount", 1);
                PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddMinutes(5).ToString());
            }
            else
            {
                DateTime lastTime = Convert.ToDateTime(PlayerPrefs.GetString("adTime"));
                DateTime nowTime = DateTime.Now;
                // Both times become tick-based TimeSpans, so the subtraction yields the elapsed
                // time.
                TimeSpan last = new TimeSpan(lastTime.Ticks);
                TimeSpan now = new TimeSpan(nowTime.Ticks);

                if (now.Subtract(last).TotalHours > 23)//more than last one days  i = 0;
                {
                    PlayerPrefs.SetString("adTime", DateTime.Now.ToString());
                    PlayerPrefs.SetInt("answerCount", 1);
                    PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddMinutes(5).ToString());
                }
                else//less than one days
                {
                    // i is the count before this request. For requests at 10:00, 10:06 and 10:20,
                    // the count goes 1, 2, 3 and the next allowed times are 10:05, 10:16 and
                    // 10:40. From the fourth request on, every wait is 30 minutes.
                    int i = PlayerPrefs.GetInt("answerCount");
                    PlayerPrefs.SetInt("answerCount", i + 1);
                    if (i == 1)//second time
                    {
                        PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddMinutes(10).ToString());
                    }
                    else if (i == 2)//third time
                    {
                        PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddMinutes(20).ToString());
                    }
                    else if (i >= 3)//fourth time
                    {
                        PlayerPrefs.SetString("answerNextTime", DateTime.Now.AddMinutes(30).ToString());
                    }
                }
            }

            //watch the ad and show answer
            if (Application.platform == RuntimePlatform.Android)
            {
                //set to answering
                b_Answering = true;
                //use the videoadvertising or spotad
                if (PlayerPrefs.GetInt("answerCount") == 1)
                {
                    //show vidoe
                    Ad.showVideo();
                }
                else
                {
                    //show spotad
                    Ad.showSpotAd();
                }
            }
        }
        else if (PlayerPrefs.GetString("isDeleteAd") == "Yes")
        {
            //show the answer
            GameObject go_Answer = Instantiate(Resources.Load("UI/prefab_Answer", typeof(GameObject))) as GameObject;
            go_Answer.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);
            go_Answer.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
        }
    }
    void showTime()
    {
        // While an answer clone exists, the countdown text and the button state are left
        // untouched.
        if (!GameObject.Find("prefab_Answer(Clone)"))
        {
            // The countdown applies only after a first request has stored answerCount; before
            // that, the button keeps its scene state.
            if ((!PlayerPrefs.HasKey("isDeleteAd") || (PlayerPrefs.HasKey("isDeleteAd") && PlayerPrefs.GetString("isDeleteAd") != "Yes"))
                && PlayerPrefs.HasKey("answerCount"))//if still need watch ad
            {
                DateTime lastTime = Convert.ToDateTime(PlayerPrefs.GetString("answerNextTime"));
                DateTime nowTime = DateTime.Now;
                TimeSpan last = new TimeSpan(lastTime.Ticks);
                TimeSpan now = new TimeSpan(nowTime.Ticks);
                TimeSpan sub = last.Subtract(now);

                // Whole minutes, then the remaining seconds. For 125 seconds left, the display
                // reads "2 : 5".
                int iMinutes = (int)(sub.TotalSeconds/60);
                int iSeconds = (int)(sub.TotalSeconds%60);

 
                t_Time.text = iMinutes.ToString() + " : " + iSeconds.ToString();
                // The button is disabled every frame and re-enabled, with the text cleared, in the
                // same frame once the remaining time drops to zero or below.
                button_Answer.interactable = false;

                if(sub.TotalSeconds<=0)
                {
                    t_Time.text = null;
                    button_Answer.interactable = true;
                }
            }
            else if(PlayerPrefs.GetString("isDeleteAd") == "Yes")
            {
                t_Time.text = null;
                button_Answer.interactable = true;
            }
        }

    }
    //update levelchoose to play5scene
    void levelContinue()
    {
        // Levels stop at 50: when ChooseLevel is 50 or more, the button does nothing.
        if (PlayerPrefs.GetInt("ChooseLevel") < 50)
        {
            if (Application.platform == RuntimePlatform.Android)//destory the banner
            {
                Ad.hideBanner();
            }
            PlayerPrefs.SetInt("ChooseLevel", PlayerPrefs.GetInt("ChooseLevel") + 1);
            Application.LoadLevel("Play5_Scene");
        }
    }
    //to see the answer again
    void reAnswer()
    {
        // The current clone is destroyed before a new one is made, so at most one answer panel
        // from this method exists.
        Destroy(GameObject.Find("prefab_Answer(Clone)"));
        //show the answer
        GameObject go_Answer = Instantiate(Resources.Load("UI/prefab_Answer", typeof(GameObject))) as GameObject;
        go_Answer.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);
        go_Answer.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
    }
    //close the HTPPanel
    void closeHTP()
    {
        // Destroys the whole GameObject this component sits on, so it closes a panel only when the
        // component is attached to that panel.
        Destroy(this.gameObject);
    }
    //close the supportPanel
    void closeSupport()
    {
        Destroy(this.gameObject);
    }
    //support author
    void supportAuthor()
    {
        string str_Support = null;
        str_Support = BmobPay.checkPlugin();
        // Continues only when checkPlugin returns one of the two status strings compared here; any
        // other result makes the click do nothing.
        if(str_Support == "插件安装完成"||str_Support == "插件无问题")//if has the plugin
        {
            // The orderId key is seeded with a placeholder string that orderQuery treats as
            // meaning no order yet.
            PlayerPrefs.SetString("orderId","无最新订单");
            button_Support.interactable = false;
            BmobPay.weixinPayAd();
            // Starts polling orderQuery every 0.1 seconds, beginning 0.1 seconds after the click.
            InvokeRepeating("orderQuery",0.1f,0.1f);
        }
    }
    void orderQuery()
    {
        BmobPay.saveOrderId();
        // The support button becomes clickable again on the first poll, about 0.1 seconds after it
        // was disabled.
        button_Support.interactable = true;
        if(PlayerPrefs.GetString("orderId")!="无最新订单")
        {
            BmobPay.orderQuery();
            if(BmobPay.returnPayState() == "SUCCESS")
            {
                // Polling stops only when the pay state is "SUCCESS"; otherwise it keeps
                // repeating.
                CancelInvoke("orderQuery");
                PlayerPrefs.SetString("isDeleteAd","Yes");
            }
        }
    }
}
