using UnityEngine;
using UnityEngine.UI;

public class TextGetBp : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void SetPoint(int point)
    {
        // Rich text, e.g. 25 shows as "+25 BP" with a smaller grey "BP".
        string strText = "+" + point.ToString() + "<color=#e0e0e0ff><size=20> BP</size></color>";
        Text text = GetComponentInChildren<Text>();
        text.text = strText;
    }

    /// <summary>
    /// Called from the rise animation's end event, so the popup removes itself.
    /// </summary>
    public void EndAnimationTextUp()
    {
        Destroy(gameObject);
    }
}
