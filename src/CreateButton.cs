/*
 * Handles the board-screen buttons of the level editor: scene changes, undoing the last move and
 * opening the submit dialog. Continuing to the result step is refused while Chesslogic5 reports
 * dead stones. Submitting is refused while both CreateDate stone counts are zero. Each refusal
 * shows a tip for one second, and go_Tips holds the single current tip shared by both refusal
 * paths and destroyTips.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//棋盘按钮
public class CreateButton : MonoBehaviour
{

    /// <summary>
    /// Each button is optional, and a null field just leaves that action unwired.
    /// </summary>
    public Button button_Back, buttton_Continue, button_Cancel, button_Clear, button_BackCreate, button_Submit;  
    private GameObject go_Tips;

    // Use this for initialization
    void Start()
    {
        if (button_Back != null)
        {
            button_Back.onClick.AddListener(backStartScene);
        }
        if (buttton_Continue != null)
        {
            buttton_Continue.onClick.AddListener(enterResult);
        }
        if (button_Cancel != null)
        {
            button_Cancel.onClick.AddListener(cancelChess);
        }

        if (button_Clear != null)
        {
            button_Clear.onClick.AddListener(chessClear);
        }

        if (button_BackCreate != null)
        {
            button_BackCreate.onClick.AddListener(backCreate);
        }
        if (button_Submit != null)
        {
            button_Submit.onClick.AddListener(showSubmit);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    void backStartScene()
    {
        Application.LoadLevel("Start_Scene");
    }

    //进入结果环节
    void enterResult()
    {
        //存在死子时无法进入
        if (Chesslogic5.hasDeath() == false)
        {
            Application.LoadLevel("MakeResult");
        }
        else
        {
            // The tip is parented to the scene's "Canvas" and destroyed after one second. A second
            // tip within that second first removes the one still shown.
            Destroy(go_Tips);
            go_Tips = Instantiate(Resources.Load("UI/prefab_TipText", typeof(GameObject))) as GameObject;
            go_Tips.transform.SetParent(GameObject.Find("Canvas").transform, false);
            go_Tips.transform.localPosition = Vector3.zero;
            go_Tips.transform.FindChild("Text_Tips").GetComponent<Text>().text = "存在死子";
            // destroyTips is invoked by its name string, so renaming the method stops the timed
            // removal without a compile error.
            Invoke("destroyTips",1);
        }
    }

    //取消上一步落子
    void cancelChess()
    {
        Chesslogic5.cancelChess();
    }

    //重新开始
    void chessClear()
    {
        // Restarting reloads MakeResult, which rebuilds that scene's objects. Static data such as
        // CreateDate is kept.
        Application.LoadLevel("MakeResult");
    }

    void backCreate()
    {
        // With b_New false, InitPosition rebuilds the board from its stored static state instead
        // of clearing it.
        CreateDate.b_New = false;
        Application.LoadLevel("InitPosition");
    }

    void showSubmit()
    {
        // Submitting needs a nonzero black or white count in CreateDate.
        if (CreateDate.i_BlackChess != 0 || CreateDate.i_WhiteChess != 0)
        {
            GameObject go_Submit = Instantiate(Resources.Load("UI/prefab_Submit", typeof(GameObject))) as GameObject;
            // The dialog is parented to Canvas without keeping its world position, then centred.
            go_Submit.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);
            go_Submit.transform.GetComponent<Image>().transform.localPosition = Vector3.zero;
        }
        else
        {
            Destroy(go_Tips);
            go_Tips = Instantiate(Resources.Load("UI/prefab_TipText", typeof(GameObject))) as GameObject;
            go_Tips.transform.SetParent(GameObject.Find("Canvas").transform, false);
            go_Tips.transform.localPosition = Vector3.zero;
            go_Tips.transform.FindChild("Text_Tips").GetComponent<Text>().text = "未放置棋子";
            Invoke("destroyTips", 1);
        }
    }

    /// <summary>
    /// Runs one second after a tip is shown and destroys whichever tip go_Tips refers to at that
    /// moment.
    /// </summary>
    void destroyTips()
    {
        Destroy(go_Tips);
    }
}
