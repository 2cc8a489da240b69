using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Starts the level whose number is shown on the clicked button.
/// </summary>
public class Button_Level : MonoBehaviour, IPointerClickHandler
{
    public Text t_Level;
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        //将选择的关卡显示在 挑战页面。
        int i_Level = int.Parse(t_Level.text);

        // Hands the chosen level to the play scene through PlayerPrefs.
        PlayerPrefs.SetInt("ChooseLevel", i_Level);
        
        Application.LoadLevel("Play5_Scene");
    }
}
