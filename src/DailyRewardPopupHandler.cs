/*
 * Runs the daily spin wheel. OnEnterPopup lays out the buttons, restores the coin sprites, draws a
 * weighted reward value and turns it into a wheel angle and a slot index. A spin click starts
 * CoSpin, which turns the wheel to that angle, flies the slot's coin and credits rewardCount for
 * the slot, twice after a watched ad. It then refreshes every coin label and closes the popup.
 * While onSpin is set, clicks and escape do nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;				// for using wallet !
using System;

public class DailyRewardPopupHandler : MonoBehaviour , IPopupWnd, IHandlerBase
{
	public tk2dTextMesh txtCoin;
	public SpriteRenderer shineSprite;
	public GameObject btnSpin;
	public GameObject btnSpinX2;
	public GameObject btnClose;
	public Camera cam;
	public Transform curtain;
	public Transform wheelTr;
	public Transform[] coinsTr;
	public Transform targetTr;
	/// <summary>
	/// Captured on the first entry and used on later entries to put the coins back after CoSpin has
	/// moved them.
	/// </summary>
	Vector3[] initPoses;
	float targetAngle = 0;
	bool onSpin;
	public const float THROW_SPEED = 3.0f;
	public Vector3[] buttonPoses = new Vector3[]{ new Vector3(0f, -3.74f, 4f), new Vector3(0f, -6.06f, 4f) };

	/// <summary>
	/// Indexed by targetIdx, the same index used for coinsTr. Slots 0 to 6 pay 30, 3, 1, 10, 1, 100
	/// and 1 coins.
	/// </summary>
	int[] rewardCount = new int[]{ 30, 3, 1, 10, 1, 100, 1 };
	/// <summary>
	/// kind and percent are parallel, so 1 coin has weight 60, 3 has 30, 10 has 6, 30 has 3 and 100
	/// has 1. The weights sum to 100.
	/// </summary>
	int[] kind = new int[]{ 1, 3, 10, 30, 100 };
	float[] percent = new float[]{ 60, 30, 6, 3, 1 };
	int pick = 1;
	int targetIdx = -1;


	public void OnEnterPopup(object param) {
		InvalidateCoin();
		btnSpin.SetActive(true);
		btnClose.SetActive(false);

		bool hasReward = PriveLio.Context.AdManager.IsPossibleToShowVideo();
		if(hasReward) {
			btnSpinX2.transform.localPosition = buttonPoses[0];
			btnSpin.transform.localPosition = buttonPoses[1];
			btnSpin.SetActive(true);
			btnSpinX2.SetActive(true);
		} else {
			btnSpinX2.transform.localPosition = buttonPoses[1];
			btnSpin.transform.localPosition = buttonPoses[0];
			btnSpin.SetActive(true);
			btnSpinX2.SetActive(false);
		}


		wheelTr.localEulerAngles = Vector3.zero;
		if(initPoses==null) {
			initPoses = new Vector3[coinsTr.Length];
			for(int i=0;i<coinsTr.Length;i++) {
				initPoses[i] = coinsTr[i].localPosition;
			}
		} else {
			for(int i=0;i<coinsTr.Length;i++) {
				coinsTr[i].transform.localPosition = initPoses[i];
				coinsTr[i].GetComponent<SpriteRenderer>().color = Color.white;
			}
		}
		float val = UnityEngine.Random.Range(0f, 100f);
		bool found = false;
		// Checks the rarest entry first and subtracts each weight it passes. For val 50: 50 > 1,
		// leaving 49; 49 > 3, leaving 46; 46 > 6, leaving 40; 40 > 30, leaving 10; 10 ≤ 60 picks
		// 1. For val 5, the result is 10.
		for(int i=percent.Length-1;!found && i>=0;i--) {
			if(val<=percent[i]) {
				pick = kind[i];
				found = true;
			} else {
				val-=percent[i];
			}
		}
		targetAngle = 0;
		int first = PlayerPrefs.GetInt("firstSpin", 0);
		// The very first spin ignores the draw. It gives 3 at 30%, 10 at 45%, 30 at 23% and 100 at
		// 2%.
		if(first==0) {
			PlayerPrefs.SetInt("firstSpin", 1);
			PlayerPrefs.Save();
		}
		if(first==0) {
			int left = UnityEngine.Random.Range(0, 100);
			if(left<30) {
				pick=3;
			} else if(left<75) {
				pick = 10;
			} else if(left<98) {
				pick = 30;
			} else {
				pick = 100;
			}
		}
		
		// A 1-coin result picks one of the three 1-coin slots. 100/3 is integer division, so the
		// cut points are 33 and 66.
		if(pick==1) {
			val = UnityEngine.Random.Range(0f, 100f);
			if(val<100/3) {
				targetAngle = 308;
				targetIdx = 6;
			} else if(val<100*2/3) {
				targetAngle = 102;
				targetIdx = 2;
			} else {
				targetAngle = 205;
				targetIdx = 4;
			}
		}
		else if(pick==3) {
			targetAngle = 51+0;
			targetIdx = 1;
		}
		else if(pick==10) {
			targetAngle = 51+103;
			targetIdx = 3;
		}
		else if(pick==30) {
			targetAngle = 0;
			targetIdx = 0;
		}
		else if(pick==100) {
			targetAngle = 51+206;
			targetIdx = 5;
		}

	}

	void OnEscape() {
		if(onSpin)
			return;
		Scene.ClosePopup("DailyRewardPopup");
	}

	void OnClick(tk2dUIItem item) {
		Director.LoadWavFile("click");
		
		string name = item.gameObject.name;
		// The click sound plays before this guard, so it still plays during a spin.
		if(onSpin)
			return;

		if(name=="btnClose") {
			Scene.ClosePopup("DailyRewardPopup");
		}
		if(name == "btnSpin2x") {
			string prevRecieveDateStr = DateTime.Now.ToString("MM/dd");
			PlayerPrefs.SetString("prevRecieveDate", prevRecieveDateStr);
			PlayerPrefs.Save();

			// The spin starts only if the video reports success. Otherwise the buttons stay as
			// they were.
			PriveLio.Context.AdManager.ShowVideo("rewardad", (result)=> {
				if(result) {
					StartCoroutine(CoSpin(true));
				}	
			}, 0);

		}
		if(name == "btnSpin") {
			string prevRecieveDateStr = DateTime.Now.ToString("MM/dd");
			PlayerPrefs.SetString("prevRecieveDate", prevRecieveDateStr);
			PlayerPrefs.Save();
			StartCoroutine(CoSpin(false));
		}
	}

	/// <summary>
	/// Turns the wheel linearly through the target plus two full turns in one second, snaps it to
	/// 0, then eases out to the target. The chosen coin flies to targetTr in a third of a second
	/// and is credited. A watched ad repeats the flight and the credit. Finally the coin fades out
	/// over about a second before the popup closes.
	/// </summary>
	IEnumerator CoSpin(bool watchAds) {
		Director.LoadWavFile("gift_full");
		onSpin = true;
		btnSpin.SetActive(false);
		btnSpinX2.SetActive(false);
		float tick = 0;
		float angle = 0;
		float val = 0;

		targetAngle+=720;

		do {
			tick += Time.deltaTime;
			angle = Mathf.Lerp(0, targetAngle, tick);
			wheelTr.localEulerAngles = new Vector3(0, 0, angle);
			yield return null;
		} while(tick<1);
		wheelTr.localEulerAngles = Vector3.zero;
		targetAngle -= 720;

		tick = 0;
		bool soundplay = false;
		do {
			tick += Time.deltaTime;
			val = ExponentialEaseOut(tick);
			angle = Mathf.Lerp(0, targetAngle, val);
			// With the ease-out curve, val passes 0.8 about 0.23 seconds into the second phase, so
			// the reward sound starts early in the slowdown.
			if(val>0.8f && !soundplay) {
				soundplay = true;
				Director.LoadWavFile("giftboxreward");
			}
			wheelTr.localEulerAngles = new Vector3(0, 0, angle);
			yield return null;
		} while(val<1);


		tick = 0;
		
		Vector3 fromCoin = coinsTr[targetIdx].position;
		Vector3 toCoin = targetTr.position;
		// Fixes the coin depth and puts the star particle one unit closer in z.
		fromCoin.z = -17.8f;
		toCoin.z = -17.8f;
		Vector3 starFrom = new Vector3(fromCoin.x, fromCoin.y, fromCoin.z-1);
		Vector3 starTo = new Vector3(toCoin.x, toCoin.y, toCoin.z-1);
		Director.Instance.ActiveStarParticle(starFrom, starTo, 3, null);
		do {
			tick += Time.deltaTime*THROW_SPEED;
			coinsTr[targetIdx].position = Vector3.Lerp(fromCoin, toCoin, tick);
			yield return null;
		} while(tick<1);

		// Setting tick to 1 makes the fade below start from full alpha. After the ad branch, tick
		// is already at least 1.
		tick=1;

		Director.LoadWavFile("gain");
		Director.Instance.ActiveCoinGain("+" + rewardCount[targetIdx], 1.7f, 2.0f, targetTr);
		Wallet.Gain("coin", rewardCount[targetIdx]);
		if(watchAds) {
			InvalidateCoin();
			tick=0;
			Director.Instance.ActiveStarParticle(starFrom, starTo, 3, null);
			do {
				tick += Time.deltaTime*THROW_SPEED;
				coinsTr[targetIdx].position = Vector3.Lerp(fromCoin, toCoin, tick);
				yield return null;
			} while(tick<1);
			Director.Instance.ActiveCoinGain("+" + rewardCount[targetIdx], 1.7f, 2.0f, targetTr);
			Wallet.Gain("coin", rewardCount[targetIdx]);
			InvalidateCoin();
			Director.LoadWavFile("gain");
			yield return new WaitForSeconds(0.5f);
		}

		yield return new WaitForSeconds(0.5f);

		if(IntroSceneHandler.Instance!=null) {
			IntroSceneHandler.Instance.InvalidateCoin();
		}
		if(PlaySceneHandler.Instance!=null) {
			PlaySceneHandler.Instance.InvalidateCoin();
		}

		InvalidateCoin();
		do {
			tick-=Time.deltaTime;
			coinsTr[targetIdx].GetComponent<SpriteRenderer>().color = new Color(1,1,1,tick);
			yield return null;
		} while(tick>0);

		onSpin=false;
		Scene.ClosePopup("DailyRewardPopup");
	}

	public void OnLeavePopup() {
	}

	public void DoDataExchange() {
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
	
	}

	public float ExponentialEaseOut(float p) 
	{
		// Returns exactly 1 at p == 1 because the formula alone gives 1 − 2^-10 there.
		return p == 1 ? p : 1 - Mathf.Pow(2, -10 * p);
	}

	void InvalidateCoin() {
		txtCoin.text = PriveLio.Wallet.GetItemCount("coin").ToString();
	}
}
