using UnityEngine;
using PriveLio;

/// <summary>
/// The intro scene. It shows the coin count and opens the daily reward wheel when a reward can be
/// taken.
/// </summary>
public class IntroSceneHandler : MonoBehaviour, IGameScene
{
	public static IntroSceneHandler Instance;

	public tk2dTextMesh txtCoin;

	public void OnEnterScene(object param) {
		Instance = this;
		InvalidateCoin();
		if(Director.IsDailyRewardCondition()) {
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
