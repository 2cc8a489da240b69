using UnityEngine;

/// <summary>
/// Sound effects, on while the static b_Play flag is true.
/// </summary>
public class Audio : MonoBehaviour 
{
    public static bool b_Play = true;
    //声音
    public AudioSource as_SourcePutChess;
    private static AudioSource as_PutChess;

	// Use this for initialization
	void Start ()
    {
	    // The static source is reassigned by whichever instance starts last.
	    as_PutChess = as_SourcePutChess;
	}
	
	// Update is called once per frame
	void Update () 
    {
        
	}
    
    //声音
    public void ChessPlay()
    {
        if (b_Play)
        {
            as_PutChess.Play();
        }
    }
}
