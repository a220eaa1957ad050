using UnityEngine;
using PriveLio;

/// <summary>
/// The intro scene. It shows the coin count and opens the daily reward wheel when a reward can be
/// taken, once a visit.
/// </summary>
public class IntroSceneHandler : MonoBehaviour, IGameScene
{
	public static IntroSceneHandler Instance;

	public tk2dTextMesh txtCoin;

	// Set on entering; the wheel opens as soon as a reward can be taken, e.g. once a video has loaded.
	bool dailyRewardPending;

	public void OnEnterScene(object param) {
		Instance = this;
		InvalidateCoin();
		dailyRewardPending = true;
		Update();
	}

	void Update() {
		if(dailyRewardPending && Director.IsDailyRewardCondition()) {
			dailyRewardPending = false;
			Scene.OpenPopup("DailyRewardPopup", null);
		}
	}

	public void OnLeaveScene() {
		Instance = null;
	}

	public void DoDataExchange() {
	}

	public void InvalidateCoin() {
		txtCoin.text = Wallet.GetItemCount("coin").ToString();
	}
}
