/*
 * Builds in code the root objects that Scene finds by name, each carrying the handler for its
 * scene or popup and the children that the handler's fields point at. Scene and popup roots start
 * inactive until Scene switches them on, and Director is built last. Tap and Status let a text
 * host press a button by name and read back the active scenes, popups and coin count.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PriveLio;

/// <summary>
/// The scene that Unity would load, built in code: Director with its camera, the social platform,
/// the two scenes and the two popups with every object that their handlers name.
/// </summary>
public class GameWorld
{
	public Director Director;
	public SocialPlatformContext Social;
	public IntroSceneHandler Intro;
	public PlaySceneHandler Play;
	public DailyRewardPopupHandler DailyReward;
	public ClearPopupHandler Clear;

	public static GameWorld Build() {
		var world = new GameWorld();
		world.Intro = Root<IntroSceneHandler>("IntroScene");
		world.Intro.txtCoin = Child<tk2dTextMesh>(world.Intro.gameObject, "txtCoin");
		world.Play = Root<PlaySceneHandler>("PlayScene");
		world.Play.txtCoin = Child<tk2dTextMesh>(world.Play.gameObject, "txtCoin");
		world.DailyReward = BuildDailyReward();
		world.Clear = BuildClear();
		world.Social = BuildSocial();

		// Director stays inactive while cam is added, so its Awake, which Unity holds back until
		// SetActive(true), runs with cam set and with every object above already built.
		var directorObj = new GameObject("Director");
		directorObj.SetActive(false);
		world.Director = directorObj.AddComponent<Director>();
		world.Director.cam = directorObj.AddComponent<tk2dCamera>();
		directorObj.SetActive(true);
		return world;
	}

	static DailyRewardPopupHandler BuildDailyReward() {
		var popup = Root<DailyRewardPopupHandler>("DailyRewardPopup");
		var go = popup.gameObject;
		popup.txtCoin = Child<tk2dTextMesh>(go, "txtCoin");
		popup.shineSprite = Child<SpriteRenderer>(go, "shine");
		popup.btnSpin = Button(go, "btnSpin");
		popup.btnSpinX2 = Button(go, "btnSpin2x");
		popup.btnClose = Button(go, "btnClose");
		popup.cam = Child<Camera>(go, "camera");
		popup.curtain = Child<Transform>(go, "curtain");
		popup.wheelTr = Child<Transform>(go, "wheel");
		// Seven coins, coin0 to coin6, hang under the wheel rather than the popup root, so their
		// transforms follow the wheel's.
		popup.coinsTr = Enumerable.Range(0, 7).Select(i => Child<SpriteRenderer>(popup.wheelTr.gameObject, "coin" + i).transform).ToArray();
		popup.targetTr = Child<Transform>(go, "target");
		return popup;
	}

	static ClearPopupHandler BuildClear() {
		var popup = Root<ClearPopupHandler>("ClearPopup");
		var go = popup.gameObject;
		popup.imgPerfect = Child<SpriteRenderer>(go, "imgPerfect");
		popup.spriteTrophyRendere = Child<SpriteRenderer>(go, "trophySprite");
		popup.btnReward = Button(go, "btnReward");
		popup.trophyObj = Child<Transform>(go, "trophy").gameObject;
		popup.btnNextObj = Button(go, "btnClear");
		popup.txtCoin = Child<tk2dTextMesh>(go, "txtCoin");
		popup.txtX2 = Child<TextMesh>(go, "txtX2");
		popup.txtX2Shadow = Child<TextMesh>(go, "txtX2Shadow");
		popup.guageCover = Child<Transform>(go, "guageCover");
		popup.particle = Child<ParticleSystem>(go, "particle");
		popup.targetTr = Child<Transform>(go, "target");
		popup.coinTr = Child<SpriteRenderer>(go, "coin").transform;
		popup.rewards = new GameObject[0];
		popup.txtProgress = Child<tk2dTextMesh>(go, "txtProgress");
		popup.ribbonSprite = Child<SpriteRenderer>(go, "ribbon");
		popup.sprite = new[] { new Sprite(), new Sprite(), new Sprite() };
		popup.spriteTrophy = new[] { new Sprite(), new Sprite() };
		popup.progress = Child<tk2dTiledSprite>(go, "progress");
		popup.cam = Child<Camera>(go, "camera");
		popup.curtain = Child<Transform>(go, "curtain");
		popup.bgShine = Child<Transform>(go, "bgShine");
		popup.fromTr = Child<Transform>(go, "from");
		popup.toTr = Child<Transform>(go, "to");
		return popup;
	}

	// Play Games with the pack mastery achievements and the high score leaderboard of GPGSIds.
	static SocialPlatformContext BuildSocial() {
		var go = new GameObject("SocialPlatformContext");
		// Inactive while platform and the lists are filled, so the component's Awake, run at
		// SetActive(true), finds them set.
		go.SetActive(false);
		var social = go.AddComponent<SocialPlatformContext>();
		social.platform = SocialPlatformContext.PlatformID.GooglePlayGames;
		// One achievement per public field of GPGSIds whose name starts with achievement_; the
		// name serves as id and title and the value as Google key, read with GetValue(null), which
		// only works on static fields.
		social.achievements = typeof(GPGSIds).GetFields()
			.Where(f => f.Name.StartsWith("achievement_"))
			.Select(f => new SocialPlatformContext.SeAchievementDescription { id = f.Name, title = f.Name, googleKey = (string)f.GetValue(null) })
			.ToArray();
		social.leaderboards = new[] {
			new SocialPlatformContext.SeLeaderboard { id = "leaderboard_high_score", title = "High Score", googleKey = GPGSIds.leaderboard_high_score },
		};
		go.SetActive(true);
		return social;
	}

	/// <summary>
	/// The root is inactive, so components added to it get no Awake or OnEnable until Scene
	/// activates it.
	/// </summary>
	static T Root<T>(string name) where T : Component {
		var go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static T Child<T>(GameObject parent, string name) where T : Component {
		var go = new GameObject(name);
		// Parented before the component is added, so under an inactive root the component's Awake
		// waits for that root too.
		go.transform.parent = parent.transform;
		// A GameObject already has its one Transform and AddComponent cannot add another, so that
		// one is returned.
		return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
	}

	// A button whose clicks go to its popup.
	static GameObject Button(GameObject popup, string name) {
		var item = Child<tk2dUIItem>(popup, name);
		// Clicks send their message to the popup root, where the popup's handler sits.
		item.sendMessageTarget = popup;
		return item.gameObject;
	}

	/// <summary>
	/// Taps the active button of that name; false when there is none.
	/// </summary>
	public static bool Tap(string name) {
		// FindObjectsOfTypeAll also returns inactive objects, so activeInHierarchy picks a showing
		// button, e.g. btnClose of an open popup and not of a closed one; with two showing, the
		// first found wins.
		var item = Resources.FindObjectsOfTypeAll<tk2dUIItem>().FirstOrDefault(i => i.name == name && i.gameObject.activeInHierarchy);
		if(item == null)
			return false;
		item.SimulateClick();
		return true;
	}

	public static string Status() {
		// Roots active by their own flag, in find order rather than popup stack order, e.g. "==
		// scene: PlayScene | popups: none | coins: 12".
		var roots = Resources.FindObjectsOfTypeAll<GameObject>().Where(go => go.transform.parent == null && go.activeSelf).ToList();
		var scenes = roots.Where(go => go.GetComponent<IGameScene>() != null).Select(go => go.name);
		var popups = roots.Where(go => go.GetComponent<IPopupWnd>() != null).Select(go => go.name).ToList();
		return "== scene: " + string.Join(",", scenes) + " | popups: " + (popups.Count == 0 ? "none" : string.Join(",", popups))
			+ " | coins: " + Wallet.GetItemCount("coin");
	}
}
