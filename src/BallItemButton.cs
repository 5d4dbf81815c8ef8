/*
 * Fills one ball list entry with icon, name, count, score rate and rarity stars. On click it
 * stores the ball as the selected one in DataManager, saves, and tells the dialog object set
 * through SetDialogBallsCtrlGameObject. Display-only entries ignore clicks.
 */
using UnityEngine;
using UnityEngine.UI;
public class BallItemButton : MonoBehaviour {
    public Image imageIcon;
    public Transform tfStars;
    public Text textName;
    public Text textNum;
    public Text textRate;
    public Text textArrow,textAfterBalls;
    bool isDisplayOnly = false;
    int iBallID;
    GameObject objDialogBallsCtrl;
	void Start () {
    }
	void Update () {
	}
    public void SetValue(int idx, Sprite iconImage, string name, int num, int rareStars, string scoreRate, bool isLocked, bool forDisp){
        iBallID = idx;
        imageIcon.sprite = iconImage;
        if (isLocked){
            // Locked entries show a 40% opaque icon, a count of 0 and a non-interactable button.
            imageIcon.color = new Color(1.0f, 1.0f, 1.0f, 0.4f);
        } else {
            imageIcon.color = Color.white;
        }	
	    textName.text = name;
        // A negative num means unlimited: it shows ∞ and hides the arrow and after-count texts.
        if (0 <= num)
        {
            textNum.text = (isLocked)? "0" : num.ToString("#,0");
        }
        else
        {
            textNum.text = "∞";
        }
        if (textAfterBalls != null && textArrow != null)
        {
            textAfterBalls.gameObject.SetActive((0 <= num));
            textArrow.gameObject.SetActive((0 <= num));
        }
        textRate.text = scoreRate + "x";
        int count = 0;
        // Shows the first rareStars children of tfStars and hides the rest; rareStars 3 with five
        // children shows three.
        foreach (Transform tfStar in tfStars) {
            if (count < rareStars){
                tfStar.gameObject.SetActive(true);
            } else {
                tfStar.gameObject.SetActive(false);
            }
            count++;
        }
        Button button = GetComponent<Button>();
        if (button != null) {
            isDisplayOnly = forDisp;
            // A clear pressed color keeps display-only buttons from tinting when pressed.
            if (isDisplayOnly == true) {
                ColorBlock cb = button.colors;
                cb.pressedColor = Color.clear;
                button.colors = cb;
            }
            button.interactable = ! isLocked;
        }
    }
    public void SetAfterBalls(int num){
        textAfterBalls.text = num.ToString("#,0");
    }
    public void SetDialogBallsCtrlGameObject(GameObject obj)
    {
        objDialogBallsCtrl = obj;
    }
    public void OnClickButtonItem()
    {
        Debug.Log("OnClickButtonItem:" + iBallID.ToString());
        if (isDisplayOnly == true) { return; }
        DataManager.Instance.iUsingBallID = iBallID;
        DataManager.Instance.SaveData();
        if (objDialogBallsCtrl != null)
        {
            // SendMessage calls PushedItemButton on the dialog object's components.
            objDialogBallsCtrl.SendMessage("PushedItemButton");
        }
    }
}
