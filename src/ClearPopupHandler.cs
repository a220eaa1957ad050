/*
 * Runs the level-clear popup. OnEnterPopup reads the cleared level and decides whether it
 * completes a block of ten, which sets the "X2" or "+1" label. It places the reward and next
 * buttons in two slots depending on whether a rewarded video can be shown. When the boolean
 * parameter is true, CoGageUp fills a progress bar and, at the ten mark, flies a coin and credits
 * TEN_LEVEL_REWARD to the wallet. The reward button goes through CoCheckHasReward, which shows the
 * ad, then CoGainReward, which credits coins and closes the popup. Update spins the background
 * shine and plays the "perfect" stamp when no item was used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio;				// for using wallet !

public class ClearPopupHandler : MonoBehaviour , IPopupWnd, IHandlerBase
{
	public SpriteRenderer imgPerfect;
	public SpriteRenderer spriteTrophyRendere;
	public GameObject btnReward;
	public GameObject trophyObj;
	public GameObject btnNextObj;
	public tk2dTextMesh txtCoin;
	public TextMesh txtX2;
	public TextMesh txtX2Shadow;
	/// <summary>
	/// Only y and z are used here. The cover's x follows the fill edge, 0.28 to its right.
	/// </summary>
	readonly Vector3 guageCoverOffset = new Vector3(8.07f, 0.468f, -5);
	public Transform guageCover;
	public ParticleSystem particle;
	/// <summary>
	/// The coin rises 1.15 units from fromCoin to toCoin while it fades out in CoGageUp.
	/// </summary>
	readonly Vector3 fromCoin = new Vector3(9.155f, 0.48f, -23.4f);
	readonly Vector3 toCoin = new Vector3(9.155f, 1.63f, -23.4f);
	/// <summary>
	/// Coins credited for a ten-level clear. Both the automatic payout in CoGageUp and the ad
	/// reward in CoGainReward use this value.
	/// </summary>
	public int TEN_LEVEL_REWARD = 1;
	/// <summary>
	/// The fill grows by gap times 3 per second, so any fill takes about a third of a second.
	/// PROGRESS_MAX_WIDTH is the full bar width in the same units as from and to.
	/// </summary>
	const float PROGRESS_SPEED = 3;
	const float PROGRESS_MAX_WIDTH = 512;
	const float PROGRESS_HEIGHT = 53;

	public Transform targetTr;
	public Transform coinTr;
	public GameObject[] rewards;
	public tk2dTextMesh txtProgress;

	public SpriteRenderer ribbonSprite;
	public Sprite[] sprite;
	public Sprite[] spriteTrophy;
	public tk2dTiledSprite progress;
	public Camera cam;
	public Transform curtain;
	public Transform bgShine;
	public Transform fromTr;
	public Transform toTr;
	float angle = 0;
	bool isTenLevel;
	/// <summary>
	/// OnEnterPopup sets this to 2. Update counts it down at 2 per second and animates imgPerfect
	/// only once it falls below 1, so the stamp appears after one second.
	/// </summary>
	float showNonUseTick = 0;
	bool onClickReward;

	/// <summary>
	/// Index 0 is the upper button slot and index 1 the lower. The button that should come first
	/// always takes index 0.
	/// </summary>
	public Vector3[] buttonSeqs = new Vector3[]{ new Vector3(-0.070f,  -3.23f, -1), new Vector3(-0.070f, -5.72f, -1) };
	// Use this for initialization
	void Start()
	{

	}

	private float from = 0;
	private float to = 0;
	string prevTen = string.Empty;

	// Update is called once per frame
	void Update()
	{
		angle += Time.deltaTime*30;
		bgShine.localEulerAngles = new Vector3(0, 0, angle);
		// Over the last second, the scale goes from 3 up to 4 at tick 0.5 and back to 3 at 0. The
		// alpha stays 0 until tick 0.5 and then fades in to full white at 0. Clamping the tick to
		// 0 ends the animation.
		if(showNonUseTick>0) {
			showNonUseTick -= Time.deltaTime*2;
			if(showNonUseTick<1) {
				if(showNonUseTick>0.5f) {
				imgPerfect.transform.localScale = Vector3.Lerp(Vector3.one*4, Vector3.one*3, (showNonUseTick-0.5f)*2);
				} else {
				imgPerfect.transform.localScale = Vector3.Lerp(Vector3.one*4, Vector3.one*3, (0.5f-showNonUseTick)*2);
				}

				if(showNonUseTick<0) {
					showNonUseTick=0;
				}

				imgPerfect.color = Color.Lerp(Color.white, new Color(1,1,1,0), showNonUseTick*2);
			}

		}
		
	}
	/// <summary>
	/// The parameter must be a boxed bool. It chooses between the gauge-and-coin sequence and the
	/// plain "Good" result.
	/// </summary>
	public void OnEnterPopup(object param) {
		btnNextObj.SetActive(false);
		iShow = true;
		showNonUseTick = 0f;
		imgPerfect.color = new Color(0,0,0,0);
		onClickReward = false;
		btnReward.SetActive(true);
		Director.LoadWavFile("clear_bgm");
		InvalidateCoin();
		particle.gameObject.SetActive(false);
		particle.Play();
		// This local shadows the field. Below, isTenLevel is the parameter, while this.isTenLevel
		// records whether the level reached its ten mark.
		bool isTenLevel = (bool)param;
		int lev = PlaySceneHandler.Instance.levelIdx;
		float levv = lev;
		int mostrundx = PlayerPrefs.GetInt("mostrun" + PackageSceneHandler.selectPackageIdx.ToString());

		int nextTen = 10;
		prevTen = string.Empty;
		// levv becomes the position within the block of ten. For multiples of ten it becomes the
		// full level instead, so level 20 gives levv 20 and maxlevel 20.
		levv = levv % 10;


		bool firstinten = false;
		int maxlevel = 10;
		if(levv==0) {
			levv = lev;
			firstinten = true;
			if(lev==10) {
				maxlevel = 10;
			}
			if(lev==20) {
				maxlevel = 20;
			}
			if(lev==30) {
				maxlevel = 30;
			}
		}
		// The first level of each block (1, 11, 21) starts with the gauge cover hidden.
		if(lev%10==1) {
			SetGageActive(false);
		} else {
			SetGageActive(true);
		}
		// prevTen is the tens-digit prefix for the label, so level 14 shows "1" followed by
		// "4/20".
		if(lev<=10) {
			prevTen = string.Empty;
			nextTen = 10;
		} else if(lev<=20) {
			prevTen = "1";
			nextTen = 20;
		} else {
			prevTen = "2";
			nextTen = 30;
		}

		// For a multiple of ten, levv already holds the whole number, so the prefix is dropped.
		if(firstinten) {
			prevTen = string.Empty;
		}

		this.isTenLevel = false;
		if(levv==nextTen) {
			this.isTenLevel = true;
			if(isTenLevel) {
				btnNextObj.SetActive(false);
			}
			txtX2.text = "X2";
			txtX2Shadow.text = "X2";
		} else {
			txtX2.text = "+1";
			txtX2Shadow.text = "+1";
		}

		if(PlaySceneHandler.nonUseItem) {
			showNonUseTick = 2f;
			ribbonSprite.sprite = sprite[2];
			spriteTrophyRendere.sprite = spriteTrophy[1];
		} else {
			spriteTrophyRendere.sprite = spriteTrophy[0];
		}

		bool hasReward = PriveLio.Context.AdManager.IsPossibleToShowVideo();
		// With a ten-level payout, the reward button stays hidden because CoGageUp shows it
		// afterwards. Otherwise, the reward button takes the upper slot if a video is available,
		// and the next button moves up if not.
		if(isTenLevel && this.isTenLevel) {
			btnReward.SetActive(false);
			btnReward.transform.localPosition = buttonSeqs[0];
			btnNextObj.transform.localPosition = buttonSeqs[1];
		} else if(hasReward) {
			btnReward.SetActive(true);
			btnReward.transform.localPosition = buttonSeqs[0];
			btnNextObj.transform.localPosition = buttonSeqs[1];
			ShowNextButton();
		} else {
			btnReward.SetActive(false);
			btnNextObj.transform.localPosition = buttonSeqs[0];
			btnReward.transform.localPosition = buttonSeqs[1];
			ShowNextButton();
		}

		if(isTenLevel) {
			coinTr.GetComponent<SpriteRenderer>().color = Color.white;
			coinTr.gameObject.SetActive(true);
			coinTr.localPosition = fromCoin;
			if(!PlaySceneHandler.nonUseItem) {
				ribbonSprite.sprite = sprite[0];
			}
			// Level 15 gives levv 5, maxlevel 10 and nextTen 20, so the fill runs from 204.8 to
			// 256 and the label goes "14/20" to "15/20". Level 20 fills from 486.4 to 512 and
			// reaches "20/20".
			from = ((levv-1) / maxlevel) * PROGRESS_MAX_WIDTH;
			to = (levv / maxlevel) * PROGRESS_MAX_WIDTH;
			txtProgress.text = prevTen + (levv-1).ToString() + "/" + nextTen;
			StartCoroutine(CoGageUp(from, to, levv, nextTen));
		} else {
			trophyObj.SetActive(true);
			coinTr.gameObject.SetActive(false);
			if(mostrundx > lev+1) {
				progress.dimensions = new Vector2(PROGRESS_MAX_WIDTH, PROGRESS_HEIGHT);
				txtProgress.text = "Good";
				SetGageActive(false);
			} else {
				SetGageActive(false);
				txtProgress.text = "Good";
				progress.dimensions = new Vector2(PROGRESS_MAX_WIDTH, PROGRESS_HEIGHT);
			}
			if(!PlaySceneHandler.nonUseItem) {
				ribbonSprite.sprite = sprite[1];
			}
		}
	}
	
	/// <summary>
	/// Sets the bar to its start width and waits 0.4 seconds. It then grows the fill toward to,
	/// moving the particle and the cover with the leading edge, whose x is interpolated between
	/// fromTr and toTr. It updates the label, and at the ten mark it runs the coin payout.
	/// </summary>
	IEnumerator CoGageUp(float from, float to, float lev, int nextTen) {
		float gap = to-from;
		progress.dimensions = new Vector2(from, PROGRESS_HEIGHT);
		float fromx = fromTr.localPosition.x;
		float tox = toTr.localPosition.x;
		float pfirst = Mathf.Lerp(fromx, tox, from / PROGRESS_MAX_WIDTH);
		guageCover.transform.localPosition = new Vector3(pfirst+0.28f, guageCoverOffset.y, guageCoverOffset.z);
		yield return new WaitForSeconds(0.4f);
		trophyObj.SetActive(true);
		SetGageActive(true);
		particle.gameObject.SetActive(true);
		// Being a do-while, this runs at least one frame even when from already equals to. The
		// width is capped at PROGRESS_MAX_WIDTH because from can overshoot on the last frame.
		do {
			float p = Mathf.Lerp(fromx, tox, from / PROGRESS_MAX_WIDTH);
			particle.transform.localPosition = new Vector3(p, toTr.localPosition.y, -10);
			guageCover.transform.localPosition = new Vector3(p + 0.28f, guageCoverOffset.y, guageCoverOffset.z);
			from += Time.deltaTime* gap*PROGRESS_SPEED;
			progress.dimensions = new Vector2(Mathf.Min(from, PROGRESS_MAX_WIDTH), PROGRESS_HEIGHT);
			yield return null;
		} while(from<to);
		float pp = Mathf.Lerp(fromx, tox, to / PROGRESS_MAX_WIDTH);
		guageCover.transform.localPosition = new Vector3(pp + 0.28f, guageCoverOffset.y, guageCoverOffset.z);
		
		txtProgress.text = prevTen + lev.ToString() + "/" + nextTen;
		// The cover hides only when the label text equals the ten mark, as with "20/20".
		if(prevTen + lev.ToString() == nextTen.ToString()) {
			guageCover.gameObject.SetActive(false);
		}
		
		
		// The coin rises and fades over one second. The star particle then flies to targetTr, and
		// only after its callback are the coins credited and the labels refreshed.
		if(lev==nextTen) {
			float tick = 0;
			do {
				tick += Time.deltaTime;
				coinTr.localPosition = Vector3.Lerp(fromCoin, toCoin, tick);
				coinTr.GetComponent<SpriteRenderer>().color = Color.Lerp(Color.white, new Color(1,1,1,0), tick);
				yield return null;
			} while(tick<1);

			// Polls each frame until the particle's completion callback clears fly.
			bool fly = true;
			Director.Instance.ActiveStarParticle(coinTr.position, targetTr.position, 3, ()=> {
				fly = false;
			});
			do {
				yield return null;
			} while(fly);
			
			PriveLio.Wallet.Gain("coin", TEN_LEVEL_REWARD);
			Director.Instance.ActiveCoinGain("+" + TEN_LEVEL_REWARD.ToString(), 1.7f, 2.0f, targetTr);
			if(PlaySceneHandler.Instance!=null) {
				PlaySceneHandler.Instance.InvalidateCoin();
			}
			InvalidateCoin();
			Director.LoadWavFile("gain");
			ShowNextButton();

			// After the payout, the button layout is chosen again from video availability, as in
			// OnEnterPopup.
			bool hasReward = PriveLio.Context.AdManager.IsPossibleToShowVideo();
			if(hasReward) {
				btnReward.SetActive(true);
				btnReward.transform.localPosition = buttonSeqs[0];
				btnNextObj.transform.localPosition = buttonSeqs[1];
			} else {
				btnReward.SetActive(false);
				btnNextObj.transform.localPosition = buttonSeqs[0];
				btnReward.transform.localPosition = buttonSeqs[1];
			}
		}
	}
	
	public void ShowNextButton() {
		// Delays one second by method name. ShowNextButtonInternal shows the button only while the
		// static iShow is true: OnEnterPopup sets that flag and OnLeavePopup clears it.
		this.Invoke("ShowNextButtonInternal", 1.0f);
	}
	
	void ShowNextButtonInternal() {
		if(iShow)
			btnNextObj.SetActive(true);
	}

	/// <summary>
	/// Hides both buttons at once so no second action starts during the flight. It credits
	/// TEN_LEVEL_REWARD when the level reached its ten mark, or 1 coin otherwise, then waits one
	/// second and closes.
	/// </summary>
	IEnumerator CoGainReward() {
		btnReward.SetActive(false);
		btnNextObj.SetActive(false);
		bool fly = true;
		Director.Instance.ActiveStarParticle(btnReward.transform.position, targetTr.position, 3, ()=> {
			fly = false;
		});
		do {
			yield return null;
		} while(fly);
		if(isTenLevel) {
			PriveLio.Wallet.Gain("coin", TEN_LEVEL_REWARD);
			Director.Instance.ActiveCoinGain("+" + TEN_LEVEL_REWARD.ToString(), 1.7f, 2.0f, targetTr);
		} else {
			PriveLio.Wallet.Gain("coin", 1);
			Director.Instance.ActiveCoinGain("+1", 1.7f, 2.0f, targetTr);
		}
		if(PlaySceneHandler.Instance!=null) {
			PlaySceneHandler.Instance.InvalidateCoin();
		}
		InvalidateCoin();
		Director.LoadWavFile("gain");
		yield return new WaitForSeconds(1);
		Scene.ClosePopup("ClearPopup");
	}
	
	public void DoDataExchange() {
	}
	
	void SetGageActive(bool active) {
		guageCover.gameObject.SetActive(active);
	}
	
	public void OnLeavePopup() {
		onClickReward=false;
		trophyObj.SetActive(false);
		iShow = false;
		SetGageActive(false);
	}
	
	void OnClick(tk2dUIItem item) {
		string name = item.gameObject.name;
		if(name=="btnClear") {
			Scene.ClosePopup("ClearPopup");
		} 

		if(name=="btnReward") {
			// onClickReward blocks repeated taps from starting a second ad. OnEnterPopup and
			// OnLeavePopup reset it.
			if(onClickReward)
				return;
			onClickReward=true;
			StartCoroutine(CoCheckHasReward());
		}

	}

	IEnumerator CoCheckHasReward() {
		bool hasReward = PriveLio.Context.AdManager.IsPossibleToShowVideo();

		// The value stays "wait" until the ad callback sets it to "get" or "fail", and the loop
		// below polls it each frame.
		string waitResult = "wait";
		if(hasReward) {
			PriveLio.Context.AdManager.ShowVideo("rewardad", (result)=> {
				if(result) {
					waitResult = "get";
				} else {
					waitResult = "fail";
				}
			}, 0);
			do {
				yield return null;
			} while(waitResult == "wait");
			
			if(waitResult=="get") {
				yield return CoGainReward();
			}
			else {
				// A failed or skipped video closes the popup without a reward.
				btnReward.SetActive(false);
				btnNextObj.SetActive(false);
				Scene.ClosePopup("ClearPopup");
			}
		} else {
			Scene.ClosePopup("ClearPopup");
		}
	}
	
	public void InvalidateCoin() {
		txtCoin.text = PriveLio.Wallet.GetItemCount("coin").ToString();
	}
	
	void OnEscape() {
		Scene.ClosePopup("ClearPopup");
	}

	public static bool iShow = false;
}
