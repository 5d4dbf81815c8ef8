/*
 * Spawns balls on a timer measured from the last generation time kept in ballData. Each frame,
 * CheckGeneratationTime turns elapsed milliseconds into a count of whole intervals. It then spawns
 * one ball at a random point, or a batch scattered around the initial point, and hands the
 * remainder back to ballData. Ball types come from a weighted rarity roll. The interval and
 * weights are cached, so ReSetMSPerAndRareRate is what applies new speed or rare levels, and fever
 * shortens the interval to 250 ms.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
public class BallGenerator : MonoBehaviour {
    private const int FEVER_TIME_MS_PER = 250;
    public Slider sliderSpeed;
    public Slider sliderFever;
    public BallPickUpData ballData;
    public GameObject[] prefabBalls;
    public Transform[] tfGenePoints;
    public Transform tfInitialGenePoint;
    public float distRangeInitGenePoint;
    /// <summary>
    /// Indexed by rarity 0 to 6: weight = rareInitValue + (rareLv - rareStartLv) * rareRatePlus, or
    /// 0 while rareLv is below rareStartLv. At rareLv 5, rarity 2 weighs 600 + 0 * 50 = 600 and
    /// rarity 3 weighs 0.
    /// </summary>
    private int[] rareRatePlus = new int[]{ 0, 80, 50, 30, 18, 8, 4};
    private int[] rareInitValue = new int[]{ 5000, 1500, 600, 300, 150, 80, 30};
    private int[] rareStartLv = new int[]{ 1, 2, 5, 13, 20, 28, 40};
    /// <summary>
    /// Interval = 10000 - speedLv * 180 ms with speedLv capped at 50, so speed levels 0 to 50 give
    /// 10000 down to 1000 ms.
    /// </summary>
    private int speedInitValue = 10000;
    private int speedMinusRate = 180;
    private int speedMaxLv = 50;
    private int[] rareWeight = new int[7];
    private int msPer;
    private int totalWeight;
    private List<int> targetBallTypes;
    private int numOfBallsAppered;
    /// <summary>
    /// Frames spent in the current fever; 0 outside fever, so the first fever frame and the first
    /// frame after it can be detected.
    /// </summary>
    private int nowFeverTime = 0;
	void Start () {
        ReSetMSPerAndRareRate();
        targetBallTypes = new List<int>();
        sliderFever.gameObject.SetActive(false);
    }
    public void ReSetMSPerAndRareRate(){
        msPer = MillSecSpanBySpeed();
        SetRareRate();
    }
	void Update () {
        CheckGeneratationTime();
	}
    public void CheckGeneratationTime(){
        TimeSpan diff = DateTime.Now - ballData.GetLastBallGenerateTime();
        long mSpan = (long)(diff.TotalMilliseconds);
        int msPer2 = msPer;
        float remainedRate = ballData.GetFeverTimeRemainedRate();
        if (0.0f < remainedRate){
            msPer2 = FEVER_TIME_MS_PER;
            // Weights are narrowed once, on the first fever frame; SetRareRate restores them on
            // the first frame after fever.
            if (nowFeverTime == 0){
                int rareFeverLv = ballData.GetRareFeverLv();
                if (0 < rareFeverLv){
                    SetRareRateRareFever(rareFeverLv);
                }
            }
            if (nowFeverTime == 0){
                sliderFever.gameObject.SetActive(true);
            }
            sliderFever.value = remainedRate;
            nowFeverTime++;
        } else {
            if (0 < nowFeverTime){
                SetRareRate();
                sliderFever.gameObject.SetActive(false);
            }
            nowFeverTime = 0;
        }
		// E.g. 2600 ms elapsed at a 1000 ms interval gives count 2 and mRest 600, and 600 is what
		// gets stored back.
		long count = mSpan / msPer2;
		int mRest = (int)(mSpan % msPer2);
		if (0 < count){
			ballData.SetLastBallGenerateTime(mRest);
			// One interval spawns at a random generation point; larger backlogs spawn in a
			// scattered batch and then save ballData.
			if (1 == count){
				CreateBall();
			} else {
				InitialCreateBalls(count);
                ballData.Save();
            }
		}
        sliderSpeed.value = (float)mRest / (float)msPer2;
        // At the limit the stored time is set to 0 every frame and the bar is shown full.
        if (ballData.GetLimitBalls() <= numOfBallsAppered)
        {
            ballData.SetLastBallGenerateTime(0);
            sliderSpeed.value = 1.0f;
        }
	}
    void CreateBall(){
		int typeNumber = BallTypeByRate();
		// typeNumber is 1-based, so type 1 uses prefabBalls[0].
		GameObject objBallInst = (GameObject)Instantiate(prefabBalls[typeNumber - 1]);
        numOfBallsAppered++;
        int iGene = UnityEngine.Random.Range(0, tfGenePoints.Length);
        objBallInst.transform.position = tfGenePoints[iGene].transform.position;
    }
    void InitialCreateBalls(long numOfBalls){
        for(int i = 0; i < numOfBalls; i++){
            int typeNumber = BallTypeByRate();
            GameObject objBallInst = (GameObject)Instantiate(prefabBalls[typeNumber - 1]);
            numOfBallsAppered++;
            Vector3 vPos = tfInitialGenePoint.position;
            float ran1 = UnityEngine.Random.Range(-distRangeInitGenePoint, distRangeInitGenePoint);
            float ran2 = UnityEngine.Random.Range(-distRangeInitGenePoint, distRangeInitGenePoint);
            vPos.x += ran1;
            vPos.z += ran2;
            objBallInst.transform.position = vPos;
            // Stops the batch once the limit is reached, so a large count may spawn fewer balls.
            if (ballData.GetLimitBalls() <= numOfBallsAppered){
                break;
            }
        }
    }
    public void MinusBallCounter(){
        numOfBallsAppered--;
    }

    void SetRareRate(){
        totalWeight = 0;
        for (int i = 0; i < rareWeight.Length; i++){
            int plus = (ballData.GetRareLv() - rareStartLv[i]) * rareRatePlus[i];
            if (plus < 0){
                rareWeight[i] = 0;
            } else {
                rareWeight[i] = rareInitValue[i] + plus;
            }
            totalWeight += rareWeight[i];
        }
    }
    /// <summary>
    /// As SetRareRate, but rarities below rareFeverLv get weight 0; rareFeverLv 2 removes rarities
    /// 0 and 1.
    /// </summary>
    void SetRareRateRareFever(int rareFeverLv){
        totalWeight = 0;
        for (int i = 0; i < rareWeight.Length; i++){
            int plus = (ballData.GetRareLv() - rareStartLv[i]) * rareRatePlus[i];
            if (i < rareFeverLv)
            {
                plus = -1;
            }
            if (plus < 0){
                rareWeight[i] = 0;
            } else {
                rareWeight[i] = rareInitValue[i] + plus;
            }
            totalWeight += rareWeight[i];
        }
    }
    int BallTypeByRate(){
        int userRareLv = ballData.GetRareLv();
        // Walks cumulative weights: with weights 5000, 1500 and the rest 0, a roll of 5200 falls
        // in rarity 1. A totalWeight of 0 leaves rarity 0.
        int ran = UnityEngine.Random.Range(0, totalWeight);
        int rare = 0;
        int saveValue = 0;
        for (int i = 0; i < rareWeight.Length; i++){
            saveValue += rareWeight[i];
            if (ran < saveValue){
                rare = i;
                break;
            }
        }
        targetBallTypes.Clear();
        for (int j = 0; j < prefabBalls.Length; j++){
            BallForPick scrMonsterForPick = prefabBalls[j].GetComponent<BallForPick>() as BallForPick;
            if (scrMonsterForPick.minAppearRareLv <= userRareLv && scrMonsterForPick.thisRareValue == rare){
                targetBallTypes.Add(scrMonsterForPick.typeNumber);
            }
        }
        // When no prefab has that rarity at the user's rare level, type 1 is used.
        if (targetBallTypes.Count == 0){
            return 1;
        }
        int ran2 = UnityEngine.Random.Range(0, targetBallTypes.Count);
        return targetBallTypes[ran2];
    }
    int MillSecSpanBySpeed(){
        int speedLv = ballData.GetSpeedLv();
        if (speedMaxLv < speedLv){
            speedLv = speedMaxLv;
        }
        int minus = speedLv * speedMinusRate;
        int msSpan = speedInitValue - minus;
        return msSpan;
    }
}
