/*
 * Builds the level-select grid from the "Unlock" count in PlayerPrefs and picks a passed, current
 * or locked button prefab for each of 50 levels. Back and Escape return to Start_Scene. The switch
 * button opens Customize_Level_Scene only once more than 50 levels are unlocked or "isDeleteAd" is
 * "Yes". Otherwise it shows a tip for one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelChooseInit : MonoBehaviour
{
	//关卡Grid父对象  UI o_LevelGrid
	public GameObject[] go_LevelGrid;
	public GameObject go_Lock;
    public GameObject go_UnLock;
    public GameObject go_UnLocking;
	/// <summary>
	/// Fixed at 50 entries, and initLevel fills every slot before the grid cells are assigned.
	/// </summary>
	private GameObject[] go_Button = new GameObject[50];//实例化各个关卡的对象。

    public Button button_Back;
    public Button button_Switch;
    private GameObject go_Tips;

	// Use this for initialization
	void Start ()
	{
        
        //初始化区域信息。
        initLevel();
        button_Back.onClick.AddListener(backStartScene);
        button_Switch.onClick.AddListener(switchLevel);
	}
	
	// Update is called once per frame
	void Update ()
	{
        if(Application.platform == RuntimePlatform.Android
	        && Input.GetKeyUp(KeyCode.Escape))
		{
            Application.LoadLevel("Start_Scene");
        }
	}
	
	private void initLevel()
	{
		//默认是1
		if (!PlayerPrefs.HasKey ("Unlock")) 
		{
			PlayerPrefs.SetInt ("Unlock", 1);
		}
		//实例化对象。
		int i_Unlock = PlayerPrefs.GetInt ("Unlock");
		for(int i = 0; i < 50; i++)
		{
			// Example: Unlock = 3 gives the unlocked prefab for levels 1 and 2, the current-level
			// prefab for level 3, and locked buttons for levels 4 to 50. Any value above 50 makes
			// all of them unlocked.
			if(i < i_Unlock - 1)
			{
				go_Button[i] = Instantiate(go_UnLock, transform.position, transform.rotation);
			}
			else if(i == i_Unlock - 1)
			{
				go_Button[i] = Instantiate(go_UnLocking, transform.position, transform.rotation);
			}
			else
			{
				go_Button[i] = Instantiate(go_Lock, transform.position, transform.rotation);	
			}
		}
		//设置参数。
		for (int i = 0; i < go_LevelGrid.Length; i++) 
		{
			go_Button[i].transform.SetParent(go_LevelGrid[i].transform, false);
			go_Button[i].transform.localPosition = Vector3.zero;

            Button button_Choose = go_Button[i].transform.GetComponent<Button>();
            Text text_Level = button_Choose.transform.FindChild("Text").GetComponent<Text>();
            text_Level.text = (i + 1).ToString();
		}
	}

    private void backStartScene()
    {
        Application.LoadLevel("Start_Scene");
    }

    //切换关卡。
    private void switchLevel()
    {
        //如果解锁数量大于50，或者已购买去广告服务，则可以切换。
        if (PlayerPrefs.GetInt("Unlock") > 50 || PlayerPrefs.GetString("isDeleteAd") == "Yes")
        {
            Application.LoadLevel("Customize_Level_Scene");
        }
        else
        {
            //如果提示界面为空。
            if (GameObject.Find("prefab_TipText(Clone)") == null)
            {
                go_Tips = Instantiate(Resources.Load("UI/prefab_TipText", typeof(GameObject))) as GameObject;
                go_Tips.transform.SetParent(GameObject.Find("Canvas").transform, false);
                go_Tips.transform.localPosition = Vector3.zero;
                go_Tips.transform.FindChild("Text_Tips").GetComponent<Text>().text = "全部通关解锁自制关卡";
                Invoke("destroyTips", 1f);
            }
        }
    }

    private void destroyTips()
    {
        Destroy(go_Tips);
    }
}
