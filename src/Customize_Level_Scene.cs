/*
 * Lists user-made levels fetched from the Bmob table "customizeLevel", with one button per level.
 * Start first reads the object ids stored in a local XML file into l_LevelObjectId. On Android it
 * creates that file if it is missing. Every load path then calls the "sortHot" cloud function. Up
 * to three chained queries follow, filling l_Info while searchCount keeps a running total capped
 * at 99. showInfo then builds the buttons and tints green any level whose objectId is in
 * l_LevelObjectId. The author search replaces the list with that author's levels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using cn.bmob.api;
using cn.bmob.io;
using cn.bmob.json;
using System.IO;
using cn.bmob.tools;

public class Customize_Level_Scene : MonoBehaviour 
{
    /// <summary>
    /// showInfo indexes this list in step with l_Button, so both must be emptied before a new
    /// listing is built.
    /// </summary>
    public static List<CustomizeLevel> l_Info = new List<CustomizeLevel>();//查询的的数据。
    private static List<GameObject> l_Button = new List<GameObject>();//查询出来的按钮。
    /// <summary>
    /// Holds the text of each child element in the local XML. A newly created Android file holds
    /// the single entry "Null".
    /// </summary>
    public static List<string> l_LevelObjectId = new List<string>();//已经通关的按钮。

    //组件。
    public Button button_Switch;
    public GameObject[] go_LevelGrid;
    public GridLayoutGroup glg_LevelGrid;
    public GameObject go_CustomizeLevel;//创建对象。
    private GameObject go_Loading;
    public InputField if_SearchInfo;
    public Button button_SearchAuthor;//点击按钮，查询作者的关卡。
    
    //Bmob
    private static BmobUnity Bmob;
    public const string TABLENAME = "customizeLevel";

    //数据。
    private static int searchCount;

    //获取XML存储的数据。
    private string s_XMLPath;

	// Use this for initialization
	void Start () 
    {
        // Cleared first because the list is static and both XML loaders append to it, so ids from
        // an earlier visit would otherwise pile up.
        l_LevelObjectId.Clear();
        
        if (button_Switch != null)
        {
            button_Switch.onClick.AddListener(switchLevel);//监听切换关卡页按钮的操作。
        }
        if (button_SearchAuthor != null)
        {
            button_SearchAuthor.onClick.AddListener(searchName);//监听查询作者关卡的操作。
        }

        BmobDebug.Register(print);
        BmobDebug.level = BmobDebug.Level.TRACE;//开启debug。
        // Must be set before getXMLPath, because that call can reach useCloudCode and start the
        // queries.
        Bmob = gameObject.GetComponent<BmobUnity>();//创建Bmob

        clearSearch();//清除查询的数据。
        getXMLPath();//XML获得存储本地数据。
        showAnimator();
	}
	
	void Update () 
    {
        if(Application.platform == RuntimePlatform.Android
	        && Input.GetKeyUp(KeyCode.Escape))
        {
            Application.LoadLevel("Level_Choose_Scene");
        }
	}

    //查询符合条件的数据，然后将后面的数据查询出来，共计99条数据。
    private void searchFirst()
    {
        // First stage fetches up to 50 records whose order is 1 or more, in ascending order.
        BmobQuery query = new BmobQuery();
        query.WhereGreaterThanOrEqualTo("order", 1);
        query.Limit(50);
        query.OrderBy("order");
        Bmob.Find<CustomizeLevel>(TABLENAME, query, (resp, exception) =>
        {
            // On failure the loading overlay is removed and the chain stops. Whatever earlier
            // stages added stays in l_Info, but no rows are built.
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                hideAnimator();
                return;
            }
            List<CustomizeLevel> list = resp.results;
            // Assigned rather than added, so this stage starts the total over.
            searchCount = list.Count;
            foreach(CustomizeLevel cl in list)
            {
                l_Info.Add(cl);
            }
            searchSecond();
        });
    }
    private void searchSecond()
    {
        BmobQuery query = new BmobQuery();
        // Example: if the first stage returned 50 records, this asks for at most 49 records with
        // order 0, so the two stages together never pass 99.
        query.Limit(99 - searchCount);
        query.WhereEqualTo("order", 0);
        Bmob.Find<CustomizeLevel>(TABLENAME, query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                hideAnimator();
                return;
            }
            List<CustomizeLevel> list = resp.results;
            searchCount = searchCount + list.Count;
            foreach (CustomizeLevel cl in list)
            {
                l_Info.Add(cl);
            }
            // A total below 99 means the first two stages came up short, so the third stage tries
            // to fill the rest. At exactly 99 the rows are shown right away.
            if (searchCount < 99)
            {
                searchThird();
            }
            else
            {
                showInfo();
            }
        });
    }
    private void searchThird()
    {
        BmobQuery query = new BmobQuery();
        // Example: with 50 + 30 records found, this asks for at most 19 records whose order is
        // above 50.
        query.Limit(99 - searchCount);
        query.WhereGreaterThan("order", 50);
        Bmob.Find<CustomizeLevel>(TABLENAME, query, (resp, exception) => 
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                hideAnimator();
                return;
            }
            List<CustomizeLevel> list = resp.results;
            searchCount = searchCount + list.Count;
            foreach (CustomizeLevel cl in list)
            {
                l_Info.Add(cl);
            }

            showInfo();
        });
    }

    //调用云代码。
    private void useCloudCode()
    {
        // Runs the "sortHot" cloud function before listing; on failure nothing is fetched and the
        // loading animation is hidden.
        Bmob.Endpoint<CustomizeLevel>("sortHot", (resp, exception) =>
        {
            if (exception != null)
            {
                print("调用失败, 失败原因为： " + exception.Message);
                hideAnimator();
                return;
            }
            searchFirst();
        });
    }

    //显示数据。
    private void showInfo()
    {
        //将动画隐藏。
        hideAnimator();
        //如果数量大于4，则增加滑动条。
        if (searchCount > 4)
        {
            // Each row past the fourth lowers the grid's bottom edge by 150 units so the scroll
            // area grows, while x is kept. Example: 10 records give offsetMin.y = -900.
            glg_LevelGrid.transform.GetComponent<RectTransform>().offsetMin = new Vector2(glg_LevelGrid.transform.GetComponent<RectTransform>().offsetMin.x, -150f * (searchCount - 4));
        }
        //快速查询出来的数据。
        for (int i = 0; i < searchCount; i++)
        {
            // l_Button is empty when showInfo starts (Start calls clearSearch and searchName calls
            // clearInfo), so l_Button[i] is the button just created for l_Info[i].
            GameObject go_Level = Instantiate(go_CustomizeLevel, transform.position, transform.rotation);
            l_Button.Add(go_Level);
            l_Button[i].transform.SetParent(glg_LevelGrid.transform, false);
            l_Button[i].transform.localPosition = Vector3.zero;

            Button button_Choose = l_Button[i].transform.GetComponent<Button>();

            Text text_Num = l_Button[i].transform.FindChild("Text_Num").GetComponent<Text>();
            Text text_LevelName = l_Button[i].transform.FindChild("Text_LevelName").GetComponent<Text>();
            Text text_AuthorName = l_Button[i].transform.FindChild("Text_AuthorName").GetComponent<Text>();
            Text text_StartCount = l_Button[i].transform.FindChild("Text_StartCount").GetComponent<Text>();
            Text text_Per = l_Button[i].transform.FindChild("Text_Per").GetComponent<Text>();

            // Row numbers start at 1.
            text_Num.text = (i + 1).ToString();
            text_LevelName.text = l_Info[i].level_Name.ToString();
            text_AuthorName.text = l_Info[i].author_Name.ToString();
            text_StartCount.text = l_Info[i].startCount.ToString();
            int i_SuccessCount = int.Parse(l_Info[i].successCount.ToString());
            int i_StartCount = int.Parse(l_Info[i].startCount.ToString());
            // With zero starts the text is set to "0%" directly instead of dividing by zero.
            if (i_StartCount > 0)
            {
                // Example: 2 successes out of 3 starts gives 66.666…, which rounds to one decimal
                // and shows as "66.7%".
                float i_SuccessPer = (float)i_SuccessCount / (float)i_StartCount * 100f;
                text_Per.text = Math.Round(i_SuccessPer, 1, MidpointRounding.AwayFromZero).ToString() + "%";
            }
            else
            {
                text_Per.text = "0%";
            }

            // Checks every stored id against this row, and any match turns the button green.
            foreach (string s_ObjectId in Customize_Level_Scene.l_LevelObjectId)
            {
                if (s_ObjectId == l_Info[i].objectId)
                {
                    //如果本地是通关的。
                    l_Button[i].transform.GetComponent<Image>().color = Color.green;
                }
            }
        }
    }

    private void clearSearch()
    {
        l_Info.Clear();
        l_Button.Clear();
    }

    //展示动画。
    private void showAnimator()
    {
        // The prefab is loaded from Resources and placed under Canvas with worldPositionStays
        // false, so it keeps its UI layout.
        go_Loading = Instantiate(Resources.Load("UI/prefab_Loading", typeof(GameObject))) as GameObject;
        go_Loading.transform.GetComponent<Image>().transform.SetParent(GameObject.Find("Canvas").transform, false);
        go_Loading.transform.localPosition = Vector3.zero;
    }
    //隐藏动画。
    private void hideAnimator()
    {
        Destroy(go_Loading);
    }

    //监听：切换关卡到Level_Choose_Scene。
    private void switchLevel()
    {
        Application.LoadLevel("Level_Choose_Scene");
    }
    //清除查询的数据。
    private void clearInfo()
    {
        // Unlike clearSearch, this also destroys the row objects, so old buttons leave the grid
        // before the author search fills it again.
        for (int i = 0; i < l_Button.Count; i++)
        {
            Destroy(l_Button[i]);
        }
        l_Button.Clear();
        l_Info.Clear();
    }

    //监听：查询作者名字，并且显示。
    private void searchName()
    {
        clearInfo();//清除之前的数据。
        // Hiding before showing replaces go_Loading, so only one overlay is tracked at a time.
        hideAnimator();//隐藏之前的动画。
        showAnimator();//显示动画。
        string s_SearchName = if_SearchInfo.text;//获得作者名字。
        BmobQuery query = new BmobQuery();
        // Matches the author name exactly, sorted by order. No limit is set here, unlike the
        // staged queries.
        query.WhereEqualTo("author_Name", s_SearchName);
        query.OrderBy("order");

        Bmob.Find<CustomizeLevel>(TABLENAME, query, (resp, exception) =>
        {
            if (exception != null)
            {
                print("查询失败, 失败原因为： " + exception.Message);
                hideAnimator();
                return;
            }
            List<CustomizeLevel> list = resp.results;
            // Replaces the total with this result count, so showInfo builds only these rows.
            searchCount = list.Count;
            foreach (CustomizeLevel cl in list)
            {
                l_Info.Add(cl);
            }
            showInfo();
        });
    }

    //获得XMLPath。
    private void getXMLPath()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            s_XMLPath = Application.persistentDataPath + "/CustomizeLevel.xml";
        }
        else
        {
            s_XMLPath = "file://" + Application.streamingAssetsPath + "/CustomizeLevel.xml";
        }

        WWW www = new WWW(s_XMLPath);
        while (!www.isDone) ;
        
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the file is checked directly. If it is missing, a new file with one
            // ObjectId element "Null" is written and the queries start.
            if (File.Exists(s_XMLPath))
            {
                loadXML_android(s_XMLPath);
            }
            else
            {
                System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
                System.Xml.XmlElement newXmlElement = xml.CreateElement("CustomizeLevel");
                System.Xml.XmlElement newXmlElement_ObjectId = xml.CreateElement("ObjectId");

                newXmlElement_ObjectId.InnerText = "Null";
                newXmlElement.AppendChild(newXmlElement_ObjectId);
                xml.AppendChild(newXmlElement);
                //将创建的对象添加到xml中。
                xml.Save(s_XMLPath);
                useCloudCode();
            }
        }
        else
        {
            loadXML(www);
        }
    }
    private void loadXML_android(string s_FilePath)
    {
        //将XML导入到XmlDocument中。
        System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
        // With no resolver, loading does not fetch external resources the document may refer to.
        xml.XmlResolver = null;
        xml.Load(s_FilePath);
        //获取parent节点
        System.Xml.XmlNodeList nodelist = xml.SelectSingleNode("CustomizeLevel").ChildNodes;
        //对每个子节点进行遍历循环
        foreach (System.Xml.XmlElement xe in nodelist)
        {
            //添加数据。
            l_LevelObjectId.Add(xe.InnerText);
        }
        // Both loaders end here, so every path through getXMLPath starts the cloud call and the
        // queries.
        useCloudCode();
    }
    private void loadXML(WWW www)
    {
        //将XML导入到XmlDocument中。
        System.Xml.XmlDocument xml = new System.Xml.XmlDocument();
        xml.XmlResolver = null;
        xml.LoadXml(www.text);
        //获取parent节点
        System.Xml.XmlNodeList nodelist = xml.SelectSingleNode("CustomizeLevel").ChildNodes;
        //对每个子节点进行遍历循环
        foreach (System.Xml.XmlElement xe in nodelist)
        {
            //添加数据。
            l_LevelObjectId.Add(xe.InnerText);
        }
        useCloudCode();
    }
}
