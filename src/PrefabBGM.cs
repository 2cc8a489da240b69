using UnityEngine;

/// <summary>
/// Makes the music object survive scene loads.
/// </summary>
public class PrefabBGM : MonoBehaviour {

	// Use this for initialization
	void Start () {
        DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
