/*
 * Replays the stored answer for the chosen level on the 5x5 board. Start resets the static lists
 * and Chesslogic5, sets i_Mode to 2 so captures call back into upChess, and loads SingleAnswer.xml
 * from streaming assets. initAll lays out the level's starting stones and queues the answer moves,
 * then autoPlay places one move every 0.7 seconds through Chesslogic5.putChess and checkTiZi and
 * spawns its stone image under the matching go_Position slot. go_Chess is static so that the
 * static upChess can destroy a captured stone's image.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
public class SingleAnswer5 : MonoBehaviour {
	public GameObject[] go_Position = new GameObject[25];

	public GameObject go_Black;
	public GameObject go_White;

	/// <summary>
	/// Index of the next answer move in l_Chess and l_Position; autoPlay advances it and stops the
	/// repeat when it reaches the list length.
	/// </summary>
	static int i_Step;

	static GameObject[] go_Chess = new GameObject[25];

	static List<bool> l_Chess = new List<bool>();//记录每一手子的颜色
	static List<int> l_Position = new List<int>();//记录每一手子的位置

	private string s_XMLPath;

	void Start () {
		Destroy(GameObject.Find ("Panel_Background"));

		l_Chess.Clear();//退回主菜单再进入必须初始化所有List
		l_Position.Clear();

		Chesslogic5.init ();
		Chesslogic5.i_Mode = 2;
		i_Step = 0;

		//通过刷新页面来获取xml路径，因为直接获取没显示（未知原因）
		getXMLPath();

	}

	void Update () {
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)){//如果按下后退键
			Application.LoadLevel("Play5_Scene");
		}
	}
	
	public void getXMLPath(){
		if(Application.platform == RuntimePlatform.Android){
			s_XMLPath = Application.streamingAssetsPath + "/SingleAnswer.xml";
		}else{
			s_XMLPath = "file://" + Application.streamingAssetsPath + "/SingleAnswer.xml";
		}
		WWW www = new WWW(s_XMLPath);
		while(!www.isDone){}//必须加入，要不然无法显示
		//通过xml刷新布局和一些List
		initAll(www);
	}

	public void initAll(WWW www){
		XmlDocument xml = new XmlDocument();
		xml.LoadXml(www.text);
		XmlNodeList xnl = xml.SelectSingleNode("Game").ChildNodes;
		foreach(XmlElement xe in xnl){
			// Only the Game child whose Num matches the saved ChooseLevel (1 if none is saved) is
			// read; its init items place stones and its answer items queue moves in document
			// order.
			if(xe.GetAttribute("Num") == PlayerPrefs.GetInt("ChooseLevel",1).ToString()){
				foreach(XmlElement item in xe){
					if(item.GetAttribute("attribute") == "init"){
						foreach(XmlElement item_one in item){
							int temp_num = int.Parse(item_one.InnerText);
							if(item_one.GetAttribute("go") == "black"){
								Chesslogic5.initPosition(true,temp_num);
								go_Chess[temp_num] = Instantiate(go_Black,transform.position,transform.rotation);
								go_Chess[temp_num].transform.GetComponent<UnityEngine.UI.Image>().transform.SetParent(go_Position[temp_num].transform, false);
								go_Chess[temp_num].transform.GetComponent<UnityEngine.UI.Image>().transform.localPosition = Vector3.zero;
							}
							else if(item_one.GetAttribute("go") == "white"){
								Chesslogic5.initPosition(false,temp_num);
								go_Chess[temp_num] = Instantiate(go_White,transform.position,transform.rotation);
								go_Chess[temp_num].transform.GetComponent<UnityEngine.UI.Image>().transform.SetParent(go_Position[temp_num].transform, false);
								go_Chess[temp_num].transform.GetComponent<UnityEngine.UI.Image>().transform.localPosition = Vector3.zero;
							}
						}
					}
					if(item.GetAttribute("attribute") == "answer"){
						foreach(XmlElement item_one in item){
							if(item_one.GetAttribute("go") == "black"){
								l_Chess.Add(true);
							}
							else if(item_one.GetAttribute("go") == "white"){
								l_Chess.Add(false);
							}
							// autoPlay reads l_Chess[i] and l_Position[i] together as one move.
							l_Position.Add(int.Parse(item_one.InnerText));
						}
					}
				}
			}
		}
		InvokeRepeating("autoPlay", 0.7f, 0.7f);//延时0.7秒后每0.7秒自动播放下一子
	}

	public void autoPlay(){
		int temp_Position = l_Position[i_Step];
		// The turn is forced to the recorded color before putChess, so answer moves need not
		// alternate; checkTiZi then removes captured stones, whose images go through upChess
		// because i_Mode is 2.
		if(l_Chess[i_Step]){
			Chesslogic5.b_BlackOrWhite = true;
			Chesslogic5.putChess(temp_Position);
			Chesslogic5.checkTiZi(temp_Position);
			go_Chess[temp_Position] = Instantiate(go_Black,transform.position,transform.rotation);
			go_Chess[temp_Position].transform.GetComponent<UnityEngine.UI.Image>().transform.SetParent(go_Position[temp_Position].transform, false);
			go_Chess[temp_Position].transform.GetComponent<UnityEngine.UI.Image>().transform.localPosition = Vector3.zero;
		}
		else{
			Chesslogic5.b_BlackOrWhite = false;
			Chesslogic5.putChess(temp_Position);
			Chesslogic5.checkTiZi(temp_Position);
			go_Chess[temp_Position] = Instantiate(go_White,transform.position,transform.rotation);
			go_Chess[temp_Position].transform.GetComponent<UnityEngine.UI.Image>().transform.SetParent(go_Position[temp_Position].transform, false);
			go_Chess[temp_Position].transform.GetComponent<UnityEngine.UI.Image>().transform.localPosition = Vector3.zero;
		}
		new Audio().ChessPlay();
		i_Step++;
		if(i_Step == l_Position.Count){
			CancelInvoke();
		}
	}

	/// <summary>
	/// Called by Chesslogic5.checkTiZi in mode 2 for each captured point; destroys the image stored
	/// in go_Chess at that position.
	/// </summary>
	public static void upChess(int temp_Position){//提子处理方法
		Destroy(go_Chess[temp_Position]);
	}
}
