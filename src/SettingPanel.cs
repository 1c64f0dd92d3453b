/*
 * Shows and toggles two saved on/off settings, sound effects and background music, stored as 1 or
 * 0 and treated as on when never saved. Each button pair shows only the one matching the state.
 * Tapping it flips the state, saves it, swaps the buttons and passes the new state to the game
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;
using WeChatWASM;
/// <summary>
/// 设置界面
/// </summary>
public class SettingPanel : BasePanel
{
	[SerializeField] private Button close;
	[SerializeField] private Button audioOpen;
	[SerializeField] private Button audioClose;
	[SerializeField] private Button BGMOpen;
	[SerializeField] private Button BGMClose;

	bool isAudioOpen;
	bool isBGMOpen;

	GameManager gameMgr;

	protected override void Awake() {
		base.Awake();
		gameMgr = Singleton<GameManager>.instance;

		close.onClick.AddListener(OnExit);
		audioOpen.onClick.AddListener(OnClickAudioOpen);
		audioClose.onClick.AddListener(OnClickAudioClose);
		BGMOpen.onClick.AddListener(OnClickBGMOpen);
		BGMClose.onClick.AddListener(OnClickBGMClose);
	}

	public override void OnEnter()
	{
		base.OnEnter();
		isAudioOpen = gameMgr.GetIntData(gameMgr.keyAudioOpen, 1) == 1;
		UpdateAudio();

		isBGMOpen = gameMgr.GetIntData(gameMgr.keyBGMOpen, 1) == 1;
		UpdateBGM();
	}

	void UpdateAudio()
	{
		audioOpen.SetActive(isAudioOpen);
		audioClose.SetActive(!isAudioOpen);
	}

	void UpdateBGM()
	{
		BGMOpen.SetActive(isBGMOpen);
		BGMClose.SetActive(!isBGMOpen);
	}

	/// <summary>
	/// The open button is shown while sound is on, so tapping it turns sound off.
	/// </summary>
	void OnClickAudioOpen()
    {
		isAudioOpen = false;
		gameMgr.SaveIntData(gameMgr.keyAudioOpen, 0);
		UpdateAudio();
		gameMgr.UpdateAudio(isAudioOpen);
	}

	void OnClickAudioClose()
    {
		isAudioOpen = true;
		gameMgr.SaveIntData(gameMgr.keyAudioOpen, 1);
		UpdateAudio();
		gameMgr.UpdateAudio(isAudioOpen);
	}

	void OnClickBGMOpen()
	{
		isBGMOpen = false;
		gameMgr.SaveIntData(gameMgr.keyBGMOpen, 0);
		UpdateBGM();
		gameMgr.UpdateBGM(isBGMOpen);
	}

	/// <summary>
	/// Tapping the closed button turns music back on.
	/// </summary>
	void OnClickBGMClose()
	{
		isBGMOpen = true;
		gameMgr.SaveIntData(gameMgr.keyBGMOpen, 1);
		UpdateBGM();
		gameMgr.UpdateBGM(isBGMOpen);
	}
}
