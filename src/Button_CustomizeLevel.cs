/*
 * Handles a click on a custom-level list entry. It stores the shown number minus one as the
 * zero-based "CustomizeLevel" index, then loads the CustomizePlay5 scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Button_CustomizeLevel : MonoBehaviour,IPointerClickHandler {
    public UnityEngine.UI.Text text_Num;
    public UnityEngine.UI.Text text_LevelName;
    public UnityEngine.UI.Text text_AuthorName;
    public UnityEngine.UI.Text text_StartCount;
    public UnityEngine.UI.Text text_Per;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnPointerClick(PointerEventData eventData) {
        // For example, text "3" stores 2. Text that is not numeric makes int.Parse throw.
        int i_Level = int.Parse(text_Num.text)-1;
        PlayerPrefs.SetInt("CustomizeLevel", i_Level);

        print(i_Level);
        Application.LoadLevel("CustomizePlay5");
    }
}
