/*
 * Builds a stage from parallel lists of prefab type names, local positions and rotations.
 * PrepareObjcets instantiates each under a stand object from the prefab table given to the
 * constructor, and records the breakable ones with any bomb timer count. StartStage then sends
 * StartTimer with that count to each such breakable's BombTimer child. CheckClear reports whether
 * no breakable still has an object child, and CheckSleep whether every breakable rigidbody is at
 * rest. The other methods read the lists PrepareObjcets fills, so before it runs they see nothing.
 */
using UnityEngine;
using System.Collections;
public class LevelData{
	public ArrayList listType = new ArrayList();
	public ArrayList listLocalPosition = new ArrayList();
	public ArrayList listLocalRotation = new ArrayList();
    private ArrayList listBreakableTarget = new ArrayList();
    /// <summary>
    /// Keys are breakable indexes as strings, matching positions in listBreakableTarget so
    /// StartStage can look them up by loop index.
    /// </summary>
    private Hashtable tblBombTimerCount = new Hashtable();
    private Hashtable tblPrefabs;
    public LevelData(Hashtable tblPrefabs){
        this.tblPrefabs = tblPrefabs;
    }
    public void PrepareObjcets(GameObject objStand){
        if (listType == null){ return; }
		if (listLocalPosition == null){ return; }
		if (listLocalRotation == null){ return; }
		// The three lists must be equally long; otherwise nothing is built.
		if (listType.Count != listLocalPosition.Count){ return; }
		if (listType.Count != listLocalRotation.Count){ return; }
        listBreakableTarget.Clear();
        tblBombTimerCount.Clear();
        int numObj = 0;
		for (int i = 0; i < listType.Count; i++){
			string strType = (string)listType[i];
			Vector3 vLocalPosition = (Vector3)listLocalPosition[i];
			Vector3 vLocalRotation = (Vector3)listLocalRotation[i];
            string strTypeSheard = "Breakable_Crate_BM_COUNT_";
            int numBombTimer = 0;
            // A type containing the count prefix carries its timer in the suffix:
            // 'Breakable_Crate_BM_COUNT_5' gives timer 5 and loads the 'Breakable_Crate_BM'
            // prefab. A bare prefix keeps timer 0, and a non-numeric suffix makes int.Parse throw.
            if (strType.IndexOf(strTypeSheard) >= 0)
            {
                if (strTypeSheard.Length < strType.Length)
                {
                    string strTime = strType.Substring(strTypeSheard.Length);
                    numBombTimer = int.Parse(strTime);
                }
                strType = "Breakable_Crate_BM";
            }
			GameObject objTarget = (GameObject)tblPrefabs[strType];
			// Types missing from the prefab table are skipped and take no breakable index.
			if (objTarget != null){
                GameObject objActive = (GameObject)GameObject.Instantiate(objTarget);
                objActive.transform.parent = objStand.transform;
                objActive.transform.localPosition = vLocalPosition;
                objActive.transform.localEulerAngles = vLocalRotation;
                if (strType.IndexOf("Breakable") >= 0){
                    listBreakableTarget.Add(objActive);
                    if (0 < numBombTimer)
                    {
                        tblBombTimerCount.Add(numObj.ToString(), numBombTimer);
                    }
                    // numObj advances only for breakables, so it equals this object's index in
                    // listBreakableTarget.
                    numObj++;
                }
            }
		}
	}
    public void StartStage(){
        Debug.Log("StartStage");
        for (int i = 0; i < listBreakableTarget.Count; i++){
            object objValue = tblBombTimerCount[i.ToString()];
            if (objValue == null){ continue; }
            int numBombTimer = (int)objValue;
            if (0 < numBombTimer){
                GameObject objTarget = (GameObject)listBreakableTarget[i];
                if (objTarget != null && objTarget.transform != null){
                    Transform tfBombTimer = objTarget.transform.FindChild("BombTimer");
                    if (tfBombTimer != null){
                        tfBombTimer.gameObject.SendMessage("StartTimer", numBombTimer);
                    }
                }
            }
        }
    }
    public bool CheckClear(){
        bool isClear = true;
        for (int i = 0; i < listBreakableTarget.Count; i++){
            GameObject objTarget = (GameObject)listBreakableTarget[i];
            if (objTarget != null && objTarget.transform != null){
                // A breakable that still has a child named object counts as not yet broken; with
                // no breakables the stage is clear.
                Transform tfActive = objTarget.transform.FindChild("object");
                if (tfActive != null){
                    isClear = false;
                    break;
                }
            }
        }
        return isClear;
    }
    public bool CheckSleep()
    {
        bool isSleep = true;
        for (int i = 0; i < listBreakableTarget.Count; i++)
        {
            GameObject objTarget = (GameObject)listBreakableTarget[i];
            if (objTarget != null && objTarget.transform != null)
            {
                // Breakables without a Rigidbody, and destroyed ones, do not keep the stage awake.
                Rigidbody rigid = objTarget.GetComponent<Rigidbody>();
                if (rigid != null)
                {
                    if (!rigid.IsSleeping())
                    {
                        isSleep = false;
                        break;
                    }
                }
            }
        }
        return isSleep;
    }
}
