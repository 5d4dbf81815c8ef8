/*
 * Toggles sound effects on and off, keeping the saved iSoundOff flag, SoundManager and the on/off
 * images in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class SESettingButton : MonoBehaviour
{ 
    public Image imageOn;
    public Image imageOff;

    // Use this for initialization
    void Start()
    {
        // Applying the saved value at start also saves it again and syncs SoundManager.
        ChangeOnOff(DataManager.Instance.iSoundOff == 0);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void ChangeOnOff(bool isOn)
    {
        DataManager.Instance.iSoundOff = (isOn) ? 0 : 1;
        DataManager.Instance.SaveData();
        SoundManager.Instance.ChangeSoundOnOff(isOn);

        imageOn.gameObject.SetActive(isOn);
        imageOff.gameObject.SetActive(!isOn);
    }

    public void OnClickButton()
    {
        bool isOn = (DataManager.Instance.iSoundOff == 0);
        ChangeOnOff(!isOn);

        SoundManager.Instance.PlaySE(0);
    }
}
