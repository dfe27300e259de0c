/*
 * Opens a quit confirmation popup when the Android back key, which Unity reports as Escape, is
 * pressed. The quit button exits the application, and the cancel button hides the popup again.
 */
using UnityEngine;

public class UIPopupController : MonoBehaviour {

    [SerializeField]
    GameObject popupRoot = null;

    // Use this for initialization
    void Start () {
    
    }
    
    // Update is called once per frame
    void Update () {
    
        if(Application.platform == RuntimePlatform.Android && Input.GetKeyDown(KeyCode.Escape))
        {
            ShowPopup(true);
        }
    }

    void ShowPopup(bool i_Show)
    {
        popupRoot.SetActive(i_Show);
    }

    public void OnTouch_Quit()
    {
        Application.Quit();
    }

    public void OnTouch_Cancel()
    {
        ShowPopup(false);
    }
}
