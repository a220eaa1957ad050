using UnityEngine;
using PriveLio;

/// <summary>
/// The play scene, entered with the level number of the selected pack. Entering and leaving it
/// open and close the stage for analytics.
/// </summary>
public class PlaySceneHandler : MonoBehaviour, IGameScene
{
	public static PlaySceneHandler Instance;
	public static bool nonUseItem;

	public tk2dTextMesh txtCoin;
	public int levelIdx;

	public void OnEnterScene(object param) {
		Instance = this;
		levelIdx = (int)param;
		InvalidateCoin();
		int pack = PackageSceneHandler.selectPackageIdx;
		Director.StartStageEvent(pack, PackageSceneHandler.packNames[pack], levelIdx);
	}

	public void OnLeaveScene() {
		Director.EndStageEvent(false);
		Instance = null;
	}

	public void DoDataExchange() {
	}

	public void InvalidateCoin() {
		txtCoin.text = Wallet.GetItemCount("coin").ToString();
	}

	void OnEscape() {
		Scene.ChangeTo("IntroScene", null);
	}
}
