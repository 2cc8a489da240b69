/*
 * Keeps a single background-music object and, each frame, starts or stops its "AS_BGM" audio
 * source to match the shared b_Play flag.
 */
using UnityEngine;

public class BGMPlay : MonoBehaviour {
    //控制背景的音乐。
    public static bool b_Play = true;
    public GameObject go_PrefabBGM;
    private GameObject go_BGM;

	// Use this for initialization
	void Start () {
        // Looks for a copy left over from an earlier scene load by its clone name, so coming back
        // to this scene reuses it instead of creating a second music object.
        go_BGM = GameObject.Find("prefab_BGM(Clone)");
        //如果是空的，就开始创建。
        if (go_BGM == null)
        {
            go_BGM = Instantiate(go_PrefabBGM);
        }
	}
	
	// Update is called once per frame
	void Update () {
	    // Because this runs every frame, changing b_Play takes effect on the next frame, and the
	    // isPlaying checks keep Play from restarting a track that is already running.
	    if(b_Play)
        {
            if(!go_BGM.transform.FindChild("AS_BGM").GetComponent<AudioSource>().isPlaying)
            {
                go_BGM.transform.FindChild("AS_BGM").GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            if (go_BGM.transform.FindChild("AS_BGM").GetComponent<AudioSource>().isPlaying)
            {
                go_BGM.transform.FindChild("AS_BGM").GetComponent<AudioSource>().Stop();
            }
        }
	}
}
