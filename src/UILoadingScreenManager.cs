/*
 * Runs the loading scene. The static loadMenuScreen and loadGameScreen record the target in
 * jumpScreenKind and open the "loading" scene. Its instance then sees jumpScreenKind differ from
 * preScreenKind and starts an asynchronous load: the main menu for kind 0, or "changjing" plus the
 * kind number otherwise. Each frame it scales the loading bar by the load's progress.
 */
using UnityEngine;
using System.Collections;

public class UILoadingScreenManager : MonoBehaviour 
{
	public static string MainMenuName = "MainScreen";
	public static string ChangjingName = "changjing";
	public static string LoadingName = "loading";
	public static int jumpScreenKind;		// 界面跳转
	public static int mainScreenKind;		// 主界面当前游戏组
	private Transform sign;
	public Transform loadingTexture;
	public UIWidget loadingBg;
	private string[] loadingName = {"loading","loading.","loading..","loading...",};
	Vector3 tmpVector = Vector3.zero;
	AsyncOperation async;
	
	private int cnt = 0;
	private int preCnt = -1;
	private float curTime = 0;
	private int curNameIndex = 0;
	private int preTime = -1;
	
	private int preScreenKind = -1;
	
	void Start()
	{
		if (MobileLayer.isSamllPhone()) {
			MainMenuName = "MainScreen_";
		}
		preScreenKind = -1;
	}
	
	void OnEnable()
	{
        curTime = 0;
        curNameIndex = 0;
    }
	
	void Awake() 
	{
		sign = transform;
	}
	
	void Update () 
	{
		// preScreenKind is reset to -1 in Start, so the first Update after the scene opens always
		// starts a load.
		if(preScreenKind != jumpScreenKind)
		{
			if(jumpScreenKind == 0)
			{
				StartCoroutine(StartLoading(MainMenuName));
			}
			else
			{
				StartCoroutine(StartLoading(ChangjingName + jumpScreenKind));
			}
			cnt = 0;
		}
		preScreenKind = jumpScreenKind;
		
		if(async != null)
		{
			SetLoadingPercentage((int)(async.progress * 100));
		}
	}

	
	
	public static void loadMenuScreen(int groupKind = 0)
	{
		mainScreenKind = groupKind;
		jumpScreenKind = 0;
		Application.LoadLevel(LoadingName);
	}
	
    public static void loadGameScreen()
    {
        // The mission's big level plus one picks the scene; with eachLevelCnt 5, mission 12 gives
        // kind 3. Kinds of 7 or more go back to the menu.
        int kind = Settings.curUsingMissionIndex / GameDefine.eachLevelCnt + 1;
        if (kind < 7)
        {
            loadGameScreen(kind);
        }
        else
        {
            loadMenuScreen();
        }
    }

	public static void loadGameScreen(int screenKind)
	{
		jumpScreenKind = screenKind;
		Application.LoadLevel(LoadingName);
		
		AudioManager.instance.play(AudioManager.AUDIO_TYPE.UI_enter);
	}
	
	
	IEnumerator StartLoading(string scene)
	{
		// The async load begins only after the current frame has finished rendering.
		yield return new WaitForEndOfFrame();
		
		async = Application.LoadLevelAsync(scene);
		yield return async;
	}
	
	void SetLoadingPercentage(int process)
	{
		// Progress 0 gives a bar width of 0.2, and 100 gives 1.2.
		loadingTexture.localScale = new Vector3(process / 100f + 0.2f, 1, 1);
	}
}
