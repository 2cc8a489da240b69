/*
 * Runs the start menu. Start wires the five buttons to loading a scene, showing a popup prefab
 * under "Canvas", or quitting, and it writes a fixed string under the "orderId" key. The static
 * BGMPlay.b_Play and Audio.b_Play flags are copied into two toggles in inverted form, and Update
 * copies the toggles back into the flags every frame. On Android, the back key closes an open
 * How-to-play or Support popup before it quits the app.
 */
using UnityEngine;
using UnityEngine.UI;

public class Start_Scene : MonoBehaviour
{
    public Button button_Go;
    public Button button_Edit;
    public Button button_How;
    public Button button_Exit;
    public Button button_Support;
    GameObject go_HowToPlay;
    GameObject go_Tips;
    GameObject go_Support;
    public Toggle toggle_BGM;
    public Toggle toggle_SoundEffect;
	void Start ()
    {
        button_Go.onClick.AddListener(goLevelChoose);
        button_Edit.onClick.AddListener(goEdit);
        button_How.onClick.AddListener(showHTP);
        button_Exit.onClick.AddListener(exitGame);
        button_Support.onClick.AddListener(supportAuthor);
        // The toggles are set from the flags here, before the first Update. Otherwise playSound
        // would overwrite the flags with the toggles' inspector defaults.
        initSound();
        PlayerPrefs.SetString("orderId", "无最新订单");
    }
	
	// Update is called once per frame
	void Update ()
    {
        //监听Android返回键  
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape))//监听键盘返回键
            {
                // Instantiate appends "(Clone)" to copies, so this finds popups made by showHTP or
                // supportAuthor; one press closes only one popup, How-to-play first.
                if (GameObject.Find("prefab_HowToPlay(Clone)") != null)
                {
                    Destroy(GameObject.Find("prefab_HowToPlay(Clone)"));
                }
                else if (GameObject.Find("prefab_Support(Clone)") != null)
                {
                    Destroy(GameObject.Find("prefab_Support(Clone)"));
                }
                else
                {
                    Application.Quit();
                }
            }
        }
        playSound();
        // The spot ad is hidden on any frame where Ad.returnSpotAdState() reports false.
        if (!Ad.returnSpotAdState())
        {
            Ad.hideSpotAd();
        }
    }

    void goLevelChoose()
    {
        Application.LoadLevel("Level_Choose_Scene");
    }
    void goEdit()
    {
        // GetInt returns 0 for a missing key, so a new player sees the tip. For example, Unlock 50
        // shows the tip and 51 opens the editor.
        if (PlayerPrefs.GetInt("Unlock") > 50 || PlayerPrefs.GetString("isDeleteAd") == "Yes")
        {
            CreateDate.b_New = true;
            Application.LoadLevel("InitPosition");
        }
        else
        {
            // Skipping when a tip already exists stops repeated taps from stacking tips; each tip
            // is removed one second later by destroyTips.
            if (GameObject.Find("prefab_TipText(Clone)") == null)
            {
                go_Tips = Instantiate(Resources.Load("UI/prefab_TipText", typeof(GameObject))) as GameObject;
                go_Tips.transform.SetParent(GameObject.Find("Canvas").transform, false);
                go_Tips.transform.localPosition = Vector3.zero;
                go_Tips.transform.FindChild("Text_Tips").GetComponent<Text>().text =
                    "全部通关解锁编辑模式";
                Invoke("destroyTips", 1f);
            }
        }
    }
    void showHTP()
    {
        go_HowToPlay = Instantiate(Resources.Load("UI/prefab_HowToPlay", typeof(GameObject))) as GameObject;
        go_HowToPlay.transform.SetParent(GameObject.Find("Canvas").transform, false);
        go_HowToPlay.transform.localPosition = Vector3.zero;
    }
    void exitGame()
    {
        //退出游戏 
        Application.Quit();
    }

    void destroyTips()
    {
        Destroy(go_Tips);
    }
    void supportAuthor()
    {
        go_Support = Instantiate(Resources.Load("UI/prefab_Support", typeof(GameObject))) as GameObject;
        go_Support.transform.SetParent(GameObject.Find("Canvas").transform, false);
        go_Support.transform.localPosition = Vector3.zero;
    }

    void initSound()
    {
        // The mapping is inverted: a playing flag turns the toggle off.
        if (BGMPlay.b_Play)
        {
            toggle_BGM.isOn = false;
        }
        else
        {
            toggle_BGM.isOn = true;
        }

        if (Audio.b_Play)
        {
            toggle_SoundEffect.isOn = false;
        }
        else
        {
            toggle_SoundEffect.isOn = true;
        }
    }
    void playSound()
    {
        // A toggle that is on sets its flag to false, which is the reverse of initSound.
        if (toggle_BGM.isOn)
        {
            BGMPlay.b_Play = false;
        }
        else
        {
            BGMPlay.b_Play = true;
        }
        if (toggle_SoundEffect.isOn)
        {
            Audio.b_Play = false;
        }
        else
        {
            Audio.b_Play = true;
        }
    }
}
