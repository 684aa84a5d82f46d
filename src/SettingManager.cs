/*
 * Drives a settings panel that slides in and out and toggles the music, sound and notification
 * flags held in Settings. Awake registers the click handlers. Start caches the transform, parks
 * the panel off-screen without touching GameState, and paints each toggle from its stored flag.
 * Each toggle handler flips its flag, repaints through its flush method, then updates the audio
 * manager or the platform to match. Two tab labels switch between the option and staffList views,
 * and curScreenKind makes a repeat click on the open tab do nothing. addShowAction needs Start to
 * have run first, because it moves m_transform, which Start assigns.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SettingManager : MonoBehaviour
{
	// back button
	public GameObject backButton;

	// add show action
	public UITweener showAction;

	//change Sound button
	public Transform musicButton;
	public Transform soundButton;
	public Transform notificationButton;

	public UILabel musicONLabel;
	public UILabel musicOFFLabel;

	public UILabel soundONLabel;
	public UILabel soundOFFLabel;

	public UILabel notificationONLabel;
	public UILabel notificationOFFLabel;
	
	public UITweener optionAction;
	public UITweener staffListAction;

	public UILabel optionLabel;
	public UILabel staffListLabel;

	public UISprite staffListSign;
	public Transform downGroupSign;

	private Transform m_transform;
	
	/// <summary>
	/// Selected tab: 0 for option, 1 for staffList. It starts at 0, so clicking option before any
	/// other tab returns at once.
	/// </summary>
	private int curScreenKind = 0;
	void Awake()
	{
		// Back and the two tab labels register through GetPressSmall, and the three toggles
		// register through Get. Every handler takes the clicked GameObject and ignores it.
		UIEventListener.GetPressSmall(backButton).onClick += backButtonClick;
		UIEventListener.GetPressSmall(optionLabel.gameObject).onClick += optionButtonClick;
		UIEventListener.GetPressSmall(staffListLabel.gameObject).onClick += staffListButtonClick;
		
		UIEventListener.Get(musicButton.gameObject).onClick += musicButtonClick; 
		UIEventListener.Get(soundButton.gameObject).onClick += soundButtonClick;
		UIEventListener.Get(notificationButton.gameObject).onClick += notificationButtonClick;
	}

	void Start ()
	{
		m_transform = transform;
		// Passing false hides the panel without removing SettingScreen from GameState, since it
		// was never added.
		addHideAction(false);
		flushmusic(Settings.isMusicOpen);
		flushSound(Settings.isSoundOpen);
		flushNotification(Settings.isNotificationOpen);
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	/// <summary>
	/// Registers SettingScreen with GameState unless showCamera is false, snaps the panel to the
	/// origin and replays showAction from its beginning.
	/// </summary>
	public void addShowAction(bool showCamera = true)
	{
		if(showCamera) {
			GameState.Instance.addScreenKind(ScreenKind.SettingScreen);
		}
		m_transform.localPosition = Vector3.zero;
		showAction.ResetToBeginning();
		showAction.enabled = true;
	}

	public void addHideAction(bool showCamera = true)
	{
		if (showCamera)
		{
			GameState.Instance.removeScreenKind(ScreenKind.SettingScreen);
		}
		// Hiding is only a jump to local y = 800 with no tween, and the panel's GameObject stays
		// active.
		m_transform.localPosition = new Vector3(0, 800, 0);
	}

	void backButtonClick(GameObject root)
	{
		addHideAction();
	}

	void musicButtonClick(GameObject root)
	{
		// The flag is changed first and the label colours are repainted next. After that, BGM is
		// stopped or started so playback matches the new flag.
		if (Settings.isMusicOpen)
		{
			Settings.isMusicOpen = false;
			flushmusic(Settings.isMusicOpen);
			AudioManager.instance.stopBGM();
		}
		else
		{
			Settings.isMusicOpen = true;
			flushmusic(Settings.isMusicOpen);
			AudioManager.instance.PlayBgm();
		}
	}

	private void flushmusic(bool isMusicOpen)
	{
		// Off mirrors the button with x scale -1 and colours the ON label white and the OFF label
		// black. On restores scale 1 and swaps the two colours.
		if (!isMusicOpen)
		{
			musicButton.localScale = new Vector3(-1, 1, 1);
			musicONLabel.color = Color.white;
			musicOFFLabel.color = Color.black;
		}
		else
		{
			musicButton.localScale = new Vector3(1, 1, 1);
			musicONLabel.color = Color.black;
			musicOFFLabel.color = Color.white;
		}
	}

	void soundButtonClick(GameObject root)
	{
		if (Settings.isSoundOpen)
		{
			Settings.isSoundOpen = false;
			flushSound(Settings.isSoundOpen);
			AudioManager.instance.stopSound();
		}
		else
		{
			Settings.isSoundOpen = true;
			// Turning sound on only repaints the toggle. Nothing starts playing, unlike the music
			// toggle, which restarts BGM.
			flushSound(Settings.isSoundOpen);
		}
	}

	private void flushSound(bool isSoundOpen)
	{
		if (isSoundOpen)
		{
			soundButton.localScale = new Vector3(1, 1, 1);
			soundONLabel.color = Color.black;
			soundOFFLabel.color = Color.white;
		}
		else
		{
			soundButton.localScale = new Vector3(-1, 1, 1);
			soundONLabel.color = Color.white;
			soundOFFLabel.color = Color.black;
		}
	}

	void notificationButtonClick(GameObject root)
	{
		if (Settings.isNotificationOpen)
		{
			Settings.isNotificationOpen = false;
			flushNotification(Settings.isNotificationOpen);
			// The new state is also pushed to Platform.SetNotificationStatus, so the platform
			// setting follows the stored flag.
			Platform.SetNotificationStatus(false);
		}
		else
		{
			Settings.isNotificationOpen = true;
			flushNotification(Settings.isNotificationOpen);
			Platform.SetNotificationStatus(true);
		}
	}

	private void flushNotification(bool isNotificationOpen)
	{
		if (isNotificationOpen)
		{
			notificationButton.localScale = new Vector3(1, 1, 1);
			notificationONLabel.color = Color.black;
			notificationOFFLabel.color = Color.white;
		}
		else
		{
			notificationButton.localScale = new Vector3(-1, 1, 1);
			notificationONLabel.color = Color.white;
			notificationOFFLabel.color = Color.black;
		}
	}

//	kind=0 is option, kind=1 is staff List
	void optionButtonClick(GameObject root)
	{
		// Returning here keeps optionAction from replaying while the option tab is already open.
		if (curScreenKind == 0)
		{
			return;
		}

		curScreenKind = 0;
		optionLabel.color = Color.black;
		staffListSign.color = Color.white;
		staffListLabel.color = Color.white;
		
		// downGroupSign is mirrored like the toggles: x scale 1 for option, -1 for staffList.
		downGroupSign.localScale = new Vector3(1, 1, 1);

		// Both tweens are reset, but only the chosen tab's tween is enabled. The other tween stays
		// at its starting pose.
		staffListAction.ResetToBeginning();
		
		
		optionAction.ResetToBeginning();
		optionAction.enabled = true;
	}

	void staffListButtonClick(GameObject root)
	{
		if (curScreenKind == 1)
		{
			return;
		}
		
		curScreenKind = 1;
		optionLabel.color = Color.white;
		staffListSign.color = Color.black;
		staffListLabel.color = Color.black;
		
		// Mirrored to -1 so the sign faces the staffList side, the reverse of optionButtonClick.
		downGroupSign.localScale = new Vector3(-1, 1, 1);
		
		staffListAction.ResetToBeginning();
		
		
		optionAction.ResetToBeginning();
		staffListAction.enabled = true;
	}
}
