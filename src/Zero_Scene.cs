using UnityEngine;

public class Zero_Scene : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        // Players who removed ads go straight to the start menu, with no spot ad and no ad state
        // change.
        if (PlayerPrefs.GetString("isDeleteAd") == "Yes")
        {
            Application.LoadLevel("Start_Scene");
        }
        else
        {
            Ad.showSpotAd();
            //设置停止广告
            Ad.setStopAdState();
            Application.LoadLevel("Start_Scene");
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
