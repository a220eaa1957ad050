/*
 * Boots the app. Awake adjusts the camera for wider screens and registers the first instance as a
 * static singleton. It also starts the platform layer and the Facebook SDK, and preloads two
 * effect prefabs that ActiveCoinGain and ActiveStarParticle later clone. Start caps saved per-pack
 * progress, picks the first scene and turns ads on or off. Settings are PlayerPrefs ints where 0
 * means on, and the static stage-event methods share the startCall counter.
 */
using UnityEngine;

using System;
using PriveLio;

public class Director : MonoBehaviour {

	public tk2dCamera cam;

	public static Board BoardInstance;

	public static Director Instance;
	
	public static AudioSource audioSource;

	/// <summary>
	/// Indexed in parallel with the static colors array, so both must keep the same order and
	/// length.
	/// </summary>
	public Color[] RGBColor = { 
								  new Color(0.69f, 0.53f, 0.37f)
								, new Color(0f, 0.29f, 0.74f)
								, new Color(0.51f, 0.37f, 0.22f)
								, new Color(0.2f, 0.73f, 0.24f)
								, new Color(0.62f, 0.65f, 0.69f)
								, new Color(0.95f, 0.49f, 0.01f)
								, new Color(0.49f, 0.12f, 0.72f)
								, new Color(0.86f, 0.14f, 0.14f)
								, new Color(0.3f, 0.76f, 0.94f)
								, new Color(0.94f, 0.94f, 0.91f)
								, new Color(0.95f, 0.76f, 0.04f)
		};

	private static bool sendTokenToAppsFlyer = false;

	GameObject resStarParticleObj;
	GameObject resGainCoinObj;

	public const string PLAYED_GAME_COUNT_KEY = "PLAYED_GAME_COUNT";
	public const string PLAY_3TIMES_OVER = "af_play_3times_over";
	public const string PLAY_COUNT = "af_play_count";

	public static string dataPostfix = string.Empty;

	public static string[] colors = {"beize", "blue", "brown", "green", "grey", "orange", "purple", "red", "sky", "white", "yellow"};
	
	/// <summary>
	/// Exact, case-sensitive match against colors; an unknown name falls through to white. For
	/// example, "red" is index 7 and returns the matching red entry.
	/// </summary>
	public Color GetRGBColor(string name){
		for(int i = 0 ; i <colors.Length; i++) {
			if(colors[i] == name) {
				return RGBColor[i];
			}
		}
		return Color.white;
	}
	
	public static bool allUnlock = false;
	public static int startCall = 0;


	public static bool ASET { get { return true; } }
	
	/// <summary>
	/// Stored inverted like the other flags, but the default is 1, so Tap reads false until it is
	/// set to true.
	/// </summary>
	public static bool Tap {
		get {
			return PlayerPrefs.GetInt("tap", 1) == 0;
		}

		set {
			if(value)
				PlayerPrefs.SetInt("tap", 0);
			else
				PlayerPrefs.SetInt("tap", 1);

			PlayerPrefs.Save();
		}
	}
	//기본값은 On
	public static bool Noti {
		get {
			return PlayerPrefs.GetInt("noti", 0) == 0;
		}

		set {
			if(value)
				PlayerPrefs.SetInt("noti", 0);
			else
				PlayerPrefs.SetInt("noti", 1);

			PlayerPrefs.Save();
		}
	}
	public static bool Bgm {
		get {
			return PlayerPrefs.GetInt("bgm", 0) == 0;
		}
		
		set {
			if(value)
				PlayerPrefs.SetInt("bgm", 0);
			else
				PlayerPrefs.SetInt("bgm", 1);
			
			PlayerPrefs.Save();
		}
	}
	public static bool Sound {
		get {
			return PlayerPrefs.GetInt("sfx", 0) == 0;
		}
		
		set {
			if(value)
				PlayerPrefs.SetInt("sfx", 0);
			else
				PlayerPrefs.SetInt("sfx", 1);
			
			PlayerPrefs.Save();
		}
	}
	void SetABTest()
	{
    }
	
	/// <summary>
	/// Each call builds a throwaway GameObject to play a Resources clip, and nothing plays when
	/// Sound is off. The object is destroyed 3 seconds after the clip's length, so playback can
	/// finish first.
	/// </summary>
	public static void LoadWavFile(string filename)
	{
		if(!Director.Sound)
			return;
		
		AudioClip clip = Resources.Load(filename) as AudioClip;
		GameObject soundPlayer = new GameObject();
		soundPlayer.AddComponent<AudioSource>();
		
		AudioSource source = soundPlayer.GetComponent<AudioSource>();
		
		source.clip = clip;
		source.Play();
		
		Destroy(soundPlayer, clip.length + 3f);
	}
	void Awake() {

		Screen.fullScreen = false; // 재시작시 Screen fullscreen 확인이 뭔가 덜 초기화 되는거 같음.

		// For example, 1080x1920 gives 0.5625 and keeps the default size, while 1536x2048 gives
		// 0.75, which is above 0.7 and gets size 6.
		float screenRatio = (float)Screen.width / Screen.height;
		
		if(screenRatio > 0.7f ) { // 5:4 = 0.8f;
			cam.CameraSettings.orthographicSize = 6;
		}
		
		// Only the first Director becomes Instance; later ones leave it unchanged.
		if(Instance == null) { 
			Instance = this; 
		}

		Screen.fullScreen = false; // 재시작시 Screen fullscreen 확인이 뭔가 덜 초기화 되는거 같음.
		
		PriveLio.Platform.Init();

		// ActivateApp runs at once if the SDK is ready, otherwise in the Init callback once
		// initialization completes.
		if (Facebook.Unity.FB.IsInitialized)
		{
			Facebook.Unity.FB.ActivateApp();
		}
		else
		{
			Facebook.Unity.InitDelegate init_delegate = () =>
			{
				Facebook.Unity.FB.ActivateApp();
			};
			Facebook.Unity.FB.Init(init_delegate);
		}


		// ActiveCoinGain and ActiveStarParticle instantiate these prefabs, so they depend on Awake
		// having run.
		resStarParticleObj = Resources.Load("obj/StarParticle") as GameObject;
		resGainCoinObj = Resources.Load("obj/GainCoin") as GameObject;


		SetABTest();
		
		return;
	}

	// Use this for initialization
	void Start () {

		Alarm.Init(); // Alarm koreanTime 받아오기 위해서 실행

		if(Application.systemLanguage == SystemLanguage.Korean)
		{
			if(!BMTerms.IsTermsAgree())
			{
				BMTerms.ShowTerms();
			}
		}

		// A missing key reads 0, so a player with no progress in the first pack goes straight to
		// PlayScene with pack 0; anyone else gets the intro scene and its music.
		int mostrun0 = PlayerPrefs.GetInt("mostrun0");

		TryFixOvercount(); // 레벨이 정상이 아닌 경우 어떠한 경우에도 검사하여 오류 수동으로 해줌. 

		if(mostrun0 == 0)
		{
			PackageSceneHandler.selectPackageIdx = 0;
			Scene.ChangeTo("PlayScene", 1);
		}
		else
		{
			Scene.ChangeTo("IntroScene",null);
			BMSoundHelper.PlayBGM("intro_bgm", 0);
		}

		Scene.EnableAndroidEscapeEvent = true;


		if(PriveLio.Store.UncleBill.IsRich == false || PriveLio.Profile.IsAdTest ) // IsRich가 false거나 혹은 IsAdTest 디버그에선 IsRich = true로 광고 표시하지 않지만 강제로 광고기능 추가 
		{
			// 광고기능 가동됨.
			string bannerID = "ca-app-pub-0000000000000000/0000000000";

			Context.AdManager.Run();
			ResumeAdManager.Initialize( this.gameObject , bannerID );
		}
		else
		{
			Context.AdManager.Stop();
		}

		Application.targetFrameRate = 60;

		Input.multiTouchEnabled = false;

		if(Context.BMPlatform.isFirstRun) {
			Context.AdManager.SkipInterstitial(120f);
		}
	}

	void Update() {

	}

	/// <summary>
	/// Returns false when a reward video isn't ready or when the saved date equals today's "MM/dd".
	/// It returns true when no date was saved.
	/// </summary>
	public static bool IsDailyRewardCondition()
	{
		string curDate = DateTime.Now.ToString ("MM/dd");
		string prevDate = PlayerPrefs.GetString("prevRecieveDate");

		bool isPossibleToShowVideo = Context.AdManager.IsPossibleToShowVideo();
		if(isPossibleToShowVideo == false) { // 보상 준비가 덜 된 경우
			return false;
		}

		if(prevDate == string.Empty || prevDate == null)
		{
			return true;
		}

		if(curDate == prevDate)
		{
			return false;
		}
		
		return true;
	}

	public void ActiveCoinGain(string txt, float offsetx, float speed, Transform tr)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(resGainCoinObj);
		obj.transform.parent = tr;
		obj.transform.localPosition = new Vector3(0, 0,-5); // 앵글 높이를 다 가리기 위해서
		obj.GetComponent<GainCoin>().Init(txt, offsetx, speed);
	}

	public void ActiveStarParticle(Vector3 from, Vector3 to, float coinSpeed, Action onDone){
		
		GameObject obj = (GameObject)GameObject.Instantiate(resStarParticleObj);
		obj.transform.position = from;
		obj.GetComponent<ParticleControl>().Init(from, to, coinSpeed, onDone);
	}

	/// <summary>
	/// Missing keys count as 0. For example, packs at 30, 12 and 0 give 42.
	/// </summary>
	public static int GetClearCount()
	{
		int ret = 0;
		for (int i = 0;i < PackageSceneHandler.packNames.Length; i++) {
			int lvl = PlayerPrefs.GetInt("mostrun" + i);			
			ret += lvl;
		}
		return ret;
	}

	/// <summary>
	/// Caps each pack's saved level at 30 and saves after each change; levels of 30 or below are
	/// left alone.
	/// </summary>
	public int TryFixOvercount() {

		int ret = 0;
		for (int i = 0;i < PackageSceneHandler.packNames.Length; i++) {
			int lvl = PlayerPrefs.GetInt("mostrun" + i);			
			if(lvl > 30) {
				PlayerPrefs.SetInt("mostrun" + i, 30);
				PlayerPrefs.Save();
			}
		}

		return ret;
	}
	
	/// <summary>
	/// Does the same work as OnApplicationQuit, but only when pausing, not when resuming.
	/// </summary>
	void OnApplicationPause(bool paused){
		if(paused) {
			if(Noti)
				BlockAlarm.RegisterAlarm();

			AppsFlyerLogEvent();
		}
	}
	
	void OnApplicationQuit() {

		if(Noti)
			BlockAlarm.RegisterAlarm();

		AppsFlyerLogEvent();
	}
	
	/// <summary>
	/// If a stage is still open, the counter is forced to 1 and that stage is reported as failed.
	/// The count then drops to 0 and the increment below brings it back to 1.
	/// </summary>
	public static void StartStageEvent(int packIdx, string packName, int levelIdx) {

		if(startCall > 0)
		{
			startCall = 1;
			EndStageEvent(false); // 스테이지 두번 진입 잘못된 경우임
		}

		startCall ++;

		// For example, packIdx 0, "basic" and levelIdx 5 give "01_basic_05"; only the pack number
		// is shifted to start at 1.
		string stage = string.Format("{0:D2}_{1}_{2:D2}", packIdx+1, packName, levelIdx) ;
		
		DWATTHelper.startStageEvent(stage);
	}

	/// <summary>
	/// Reports only when exactly one stage is open. Any other count is reset to 0 and the event is
	/// dropped, so an end without a start sends nothing.
	/// </summary>
	public static void EndStageEvent(bool state, int starCount = -1) {

		if(startCall == 1)
		{
			startCall--;
		}
		else
		{
			startCall = 0;
			return;
		}

		DWATTHelper.endStageEvent(state, starCount);
	}

	private void AppsFlyerLogEvent() {
		if(PriveLio.Context.BMPlatform.isFirstRun == false) {
			// 처음이 아니면 리턴
			return ;
		}
		
	}
}
