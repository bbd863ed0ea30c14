/*
 * Drives the in-game HUD of a rhythm stage: it shows the opening and ending story pictures, swaps
 * the tap and hold buttons, forwards button presses to the player controller, and draws score,
 * gold, health, boss health and the fever gauge. Initialize either shows the opening story or
 * starts a three-count, and the counter's finish callback resumes the GameManager. Pause,
 * continue, restart and exit choices made in UIGamePause come back through OnDecisionPauseMenu. A
 * restart first posts to the server and spends tickets and calls GameStart only when the result is
 * 0. Fever, show time and the danger flash live in shared GameDefine flags plus named coroutines
 * and an InvokeRepeating, which exit and restart cancel.
 */
using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

//##################################################
// 게임 중 ingame
//##################################################
public class UIGame : UIBase
{
	/// <summary>
	/// Must be set through SetMainGameManager before Show or Update run, since Initialize and
	/// Update use it without a null check.
	/// </summary>
	private GameManager		_gameManager;
	/// <summary>
	/// Filled by SetPlayerController, or looked up by the "Player" tag on the first jump, attack or
	/// hold press.
	/// </summary>
	private PlayerController _playerController;

	/// <summary>
	/// Divisor for SetHp, set by SetMaxHealth.
	/// </summary>
	private float			_fMaxHealth;
	private float			_fBossMaxHealth;
	/// <summary>
	/// Fever points needed to fill the gauge; SetFeverCount divides the running sum by this, so 25
	/// points shows half a gauge.
	/// </summary>
	private float			_fMaxFeverCount = 50f;
	private float			_fMaxLongATimer = 5f;
	private float			_fCurFeverCount;
	private float			_fCurLongATimer;
	
	public UILabel			_goldLabel;
	public UILabel			_scoreLabel;

	public UIGameHit		_gameHit;				// 콤보 표시
	public UISlider			_hpSlider;
	public UISlider			_feverTimeSlider;
	public GameObject		_AttackBtn;
	public GameObject		_LongNoteBtn;
	public UICounter		_counter;			// 카운트
	public UISprite			_damage;

	public GameObject		_foreBG;
	public UILabel 			skillLabel;
	public GameObject		OpenStory;
	public GameObject		EndingStory;
	/// <summary>
	/// HUD objects hidden while a story picture covers the screen and shown again when play begins.
	/// </summary>
	public GameObject[]		hideAndShow;
	/// <summary>
	/// Hidden by Reset in boss stages.
	/// </summary>
	public GameObject[]		bossHide;
	/// <summary>
	/// Hidden by Reset in the ShowTime scene.
	/// </summary>
	public GameObject[]		ShowTimeHide;
	/// <summary>
	/// Hidden by Reset in non-stop mode.
	/// </summary>
	public GameObject[]		NonStopHide;
	public UISlider			_bossHpSlider;

	/// <summary>
	/// Progress marker that Update slides along x from -130 toward 135 as the song plays.
	/// </summary>
	public GameObject		_CharDistance;
	public GameObject		_ShowTimeTitle;
	/// <summary>
	/// Letter objects matched by name in OpenAlphabet; once all are active, goShowTime is set.
	/// </summary>
	public GameObject[]		_AlphabetObject;
	public GameObject		_SkillEffect;
	public GameObject		_SkillCount;
	public GameObject		_RecMark;

	public bool				bIsLongNote;
	private bool			_bGamePause;
	private float			_fCharDistSpeed;
	private AudioSource		_LongNoteSound;
	/// <summary>
	/// True while health is at or below 10% and the RepeatDamage flash is repeating; it keeps SetHp
	/// from starting a second InvokeRepeating.
	/// </summary>
	public bool				_bDanger = false;

	void Update()
	{
		if(_gameManager.GameState == eGameState.Play)
		{
			Vector3 vec = _CharDistance.transform.localPosition;
			// 파이 거리 * 곡진행에 대한 비율
			vec.x = -130f + _gameManager.GetCurBGMTime() * _fCharDistSpeed;
			
			_CharDistance.transform.localPosition = vec;

			// 쇼타임일때는 게이지를 감소시킴
			if(GameDefine.bShowTime)
			{
				// Drains 0.15 per second, so a full gauge would empty in about 6.7 seconds;
				// IsShowTime ends show time after 7 seconds and resets the gauge.
				_feverTimeSlider.value -= Time.deltaTime * 0.15f;
			}
		}
	}

	public override void Show()
	{
		NGUITools.SetActive(gameObject, true);

		// Initialize runs once per instance; later Show calls only reset the per-play flags below.
		if(!_bInitialized)
			Initialize();

		bIsLongNote	= false ;
		_bDanger = false;
		GameDefine.goShowTime = false;
		// Clears any danger flash still repeating from the previous play, matching the _bDanger
		// reset above.
		CancelInvoke("RepeatDamage");

		if(GameDefine.bRecStart)
		{
			_RecMark.SetActive(true);
		}
		else
		{
			_RecMark.SetActive(false);
		}

		string strMessage = string.Empty;
		if(GameDefine.bISNonStopMode)
		{
			strMessage = "NonStop Playing";
		}
		else
		{
			strMessage = Application.loadedLevelName + " Playing";
		}
		// Logs the screen to Google Analytics as either the non-stop mode or the loaded scene
		// name.
		NetworkManager.Instance.googleAnalytics.LogScreen(strMessage);
	}

	public override void Hide()
	{
		// Zeroes the fever gauge so the next Show starts empty.
		ResetFeverCount();
		NGUITools.SetActive(gameObject, false);
	}



	/**********************************************************
		버튼 셋팅
	**********************************************************/
	// 노트용
	public void ChangeAttackBtn()
	{
		bIsLongNote						= false ;
		// Stops the hold-button tween and releases any held long attack so its scratch sound does
		// not keep playing after switching back to the tap button.
		_LongNoteBtn.GetComponent<TweenPosition>().enabled = false ;
		OnReleaseLongAttack();
		_AttackBtn.SetActive(true);
		_LongNoteBtn.SetActive(false);
	}

	public void ChangeLongNoteBtn()
	{
		bIsLongNote						= true ;
		// Rewinds the tween so the hold button animates in from its start every time it appears.
		_LongNoteBtn.GetComponent<TweenPosition>().ResetToBeginning();
		_LongNoteBtn.GetComponent<TweenPosition>().enabled = true ;
		_LongNoteBtn.SetActive(true);
		_AttackBtn.SetActive(false);
	}

	/**********************************************************
		초기셋팅
	**********************************************************/

	public override void Initialize()
	{
		ResetLongATimer();
		ResetFeverCount();

		_counter._onFinish = FinishCount;
		_bInitialized = true;
		// Marker distance per second of song, used by Update; GetLastTime must be non-zero.
		_fCharDistSpeed = 265f / _gameManager.GetLastTime();

		// The literal "null" is the marker in stage data for no story picture; non-stop mode and
		// the ShowTime scene always keep it and so skip the opening story.
		string szPath	= "null";
		if(!GameDefine.bISNonStopMode && Application.loadedLevelName.Equals("ShowTime") == false)
		{
			szPath = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].Story_Open;
		}
		OpenStory.SetActive(false);
		EndingStory.SetActive(false);

		_LongNoteBtn.SetActive(false);						// 지속형 노트 버튼 비활성 
		_AttackBtn.SetActive(true);								// 연타형/3회연타형 노트 버튼 활성
		
		// The hold-note AudioSource is created once and reused on every later play.
		if(null == _LongNoteSound)
		{
			_LongNoteSound = gameObject.AddComponent<AudioSource>();
			_LongNoteSound.clip = Resources.Load("Sound/Effect/SCRATCH_IT") as AudioClip;
		}

		_LongNoteSound.Stop();

		// With a story picture the HUD is hidden and the dialogue starts, so the count waits for
		// it; without one the HUD shows and the three-count starts at once.
		if(szPath != "null")
		{
			for (int i=0; i< hideAndShow.Length; i++ )
				hideAndShow[i].SetActive(false);
			
			Sprite sprite = Resources.Load<Sprite>("UISprite/" + szPath);
			OpenStory.GetComponent<UI2DSprite>().sprite2D = sprite;
			OpenStory.SetActive(true);
			StartDialogue(OpenStory, false);
		}
		else
		{
			for (int i=0; i< hideAndShow.Length; i++ )
				hideAndShow[i].SetActive(true);

			
			// When this count ends, FinishCount runs because Initialize installed it as the
			// counter's finish callback.
			UIManager.Instance.GetUIComponent<UIGame>()._counter.SetCount(3);
		}

		int nCount = 0;
		for(nCount = 0; nCount < _AlphabetObject.Length; nCount++)
		{
			_AlphabetObject[nCount].SetActive(false);
		}

		if(GameDefine.bISNonStopMode)
		{
			_ShowTimeTitle.SetActive(true);
		}
		else
		{
			_ShowTimeTitle.SetActive(false);
		}

		GameDefine.bStopScroll = true;
		// Damage overlay starts fully transparent.
		_damage.alpha = 0.0f;
	}

	public void DialogueShow()
	{
		
		// Reads the ending picture name, which uses the same "null" marker as the opening story.
		string szPath	= GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].Story_End;
		if(szPath != "null")
		{
			EndingStory.GetComponent<UI2DSprite>().sprite2D = Resources.Load<Sprite>("UISprite/" + szPath);
			// The ending picture appears after the two-second wait in ShowEndStory; without one
			// the HUD just stays visible.
			StartCoroutine("ShowEndStory");
		}
		else
		{
			for (int i=0; i< hideAndShow.Length; i++ )
				hideAndShow[i].SetActive(true);
		}
		_damage.alpha = 0.0f;
	}

	private IEnumerator ShowEndStory()
	{
		EndingStory.GetComponent<TweenScale>().ResetToBeginning();
		EndingStory.GetComponent<TweenScale>().enabled = true;
		// The HUD stays up during the two-second scale tween and is hidden only right before the
		// picture is activated.
		yield return new WaitForSeconds(2.0f);
		for (int i=0; i< hideAndShow.Length; i++ )
				hideAndShow[i].SetActive(false);
		EndingStory.SetActive(true);
		StartDialogue(EndingStory, true);
	}

	public void EndStory()
	{
		EndingStory.GetComponent<TweenScale>().enabled = false;
		EndingStory.SetActive(false);
		// Setting End hands control back to the GameManager.
		_gameManager.GameState  = eGameState.End;
	}

	// 스테이지 씬에 대화 설정(DialogueNum)이 있으면 이야기 그림 위의 대화창(UIDialogue)으로 대화한다.
	// 첫 대화가 끝나면 GameStart, 두번째 대화가 끝나면 게임 종료 (UIDialogue.IndexPlus).
	void StartDialogue(GameObject story, bool bSecond)
	{
		DialogueNum dialogueNum = (DialogueNum)FindObjectOfType(typeof(DialogueNum));
		UIDialogue dialogue = story.GetComponentInChildren<UIDialogue>();
		// Both the scene's DialogueNum and a UIDialogue under the picture are needed; if either is
		// missing the picture shows with no dialogue.
		if(dialogueNum == null || dialogue == null)
			return;

		// bSecond selects the ending dialogue instead of the opening one.
		if(bSecond)
			dialogue.SecondInit(dialogueNum.gameObject);
		else
			dialogue.Init(dialogueNum.gameObject);
	}

	/**********************************************************
		메시지 박스 (하단 코믹한 곳...)
	**********************************************************/
	public void SetBallon(string text)
	{
	}

	/**********************************************************
		버튼 이벤트
	**********************************************************/
	// 점프 버튼
	public void OnBtnJump()
	{
		if(_playerController == null)
			_playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

		_playerController.OnJumping();
	}

	// 공격 버튼
	public void OnBtnAttack()
	{
		if(_playerController == null)
			_playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
		
		_playerController.OnBtnControllerAttack();
	}

	// 지속형 노트 버튼 누름
	public void OnPressLongAttack()
	{
		// 연주 시작 전까지는 버튼 누름 리턴
		if(_gameManager.GameState == eGameState.Play)
		{
			if(_playerController == null)
				_playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

			_playerController.OnPressConLongAttack();
			_LongNoteSound.Play();
		}
	}

	public void OnReleaseLongAttack()
	{
		_playerController.OnReleaseConLongAttack();

		// Stops the scratch sound only if it is still playing.
		if(_LongNoteSound.isPlaying)
		{
			_LongNoteSound.Stop();
		}
	}

	// 게임중 메뉴 버튼
	public void OnBtnPause()
	{
		// First press shows the pause menu, pauses the GameManager and pauses any Everyplay
		// recording; second press hides the menu and restarts the three-count, and play resumes
		// only when FinishCount runs.
		if(!_bGamePause)
		{
			UIManager.Instance.ShowUI(UIManager.eUI.UI_GamePause);
			_gameManager.GamePause();
			_bGamePause		= true;

			if(Everyplay.IsRecording())
			{
				Everyplay.PauseRecording();
	        }
		}
		else
		{
			UIManager.Instance.HideUI(UIManager.eUI.UI_GamePause);
			_counter.SetCount(3);
			_bGamePause		= false;
		}
	}

	// 일시정지 메뉴
	public void OnDecisionPauseMenu(UIGamePause.eMenuType type)
	{
		// Any menu choice clears the flag so the next pause press opens the menu again.
		_bGamePause = false;
		switch(type)
		{
		case UIGamePause.eMenuType.Exit:
			// Exit stops every coroutine here, including show time, damage flashes and pending
			// restart requests, plus the repeating danger flash, before the lobby loads.
			StopAllCoroutines();
			CancelInvoke("RepeatDamage");

			// Time scale is restored so the lobby does not stay frozen after a failed restart left
			// it at 0.
			Time.timeScale = 1;
			_gameManager.GameState = eGameState.None;
			UIManager.Instance.GetUIComponent<UILoading>().GoLobby();

			// A paused recording is stopped as well as a running one.
			if(Everyplay.IsPaused() || Everyplay.IsRecording()) 
			{
				Everyplay.StopRecording();
			}

			break;
		case UIGamePause.eMenuType.Continue:
			// Continue resumes through the three-count, as the second pause press does.
			_counter.SetCount(3);
			break;
		case UIGamePause.eMenuType.Restart:
			StopAllCoroutines();
			CancelInvoke("RepeatDamage");

			UIManager.Instance.HideUI(UIManager.eUI.UI_GamePause);
			// Non-stop uses its own endpoint and spends two tickets; a normal restart spends one.
			if(GameDefine.bISNonStopMode)
				StartCoroutine(PauseNonReStart());
			else
				StartCoroutine(PauseReStart(GameDefine.nCurStageNumber));
			
			break;
		}
	}


	private IEnumerator PauseReStart(int stageID)
	{
		// userid comes from the player info, or from the stored "CenterID", which is then cached;
		// if neither exists it is left out, while deviceid and stagenum are always sent.
		Dictionary<string, string> dicSend = new Dictionary<string, string>();

		// 유저 ID
		if(GameDefine._playerInfo.PlayerID != string.Empty)
		{
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		else
		{
			if(ObscuredPrefs.HasKey("CenterID"))
			{
				GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
				dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
			}
		}
		// 기기 ID
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);

		dicSend.Add("stagenum", stageID.ToString());

		WWW auth = NetworkManager.Instance.POST2("/stage/start", dicSend);
		// Waits for the request to finish before reading error and text.
		yield return auth;
		NetworkManager.Instance.HideNetLoading();
		XmlDocument	xmlDocVersion	= new XmlDocument();
		XmlNodeList xmlNodeList 	= null;

		if(auth.error == null) {
			xmlDocVersion.LoadXml(auth.text);
			XmlNode root;
			root                             = xmlDocVersion.DocumentElement;

			#region /* 결과 값 체크 */
			// Result 0 means success, 5 opens RestartPopup, and any other code is shown with the
			// localized message; int.Parse throws if the node text is not a number.
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			if(Result == 0) {
				// The ticket refill timer starts when the count is at its maximum before spending,
				// since it is about to drop below it; with a maximum of 5 and 5 held, the timer
				// starts and 4 remain.
				if(GameDefine._playerInfo.PlayerTicket == GameDefine.MaxTicket)
				{
					UIManager.Instance.SetTicketCont(true);
					UIManager.Instance.SetTicketStartTime();
				}
				GameDefine._playerInfo.PlayerTicket -= 1;

				// GameStart hides the opening picture, shows the HUD, resets it and starts the
				// three-count.
				GameStart();

				Time.timeScale		= 1;
				// BGM때문에
				SFXController.Instance.StopBGM();

				UIManager.Instance.ShowUI(UIManager.eUI.UI_GameLoading);
			}
			else
			{
				// On a refused start the game stays frozen at time scale 0 behind the popup.
				Time.timeScale		= 0;
				if(Result == 5)
				{
					UIManager.Instance.RestartPopup();
				}
				else
				{
					string strmessage = "Send StageStart : " +  Result + "\n" + GameDefine.GetLocalText(26);
					UIManager.Instance.ShowMessagePopup(strmessage);
				}
			}
			#endregion /* 결과 값 체크 */
		}
		else
		{
			UIManager.Instance.ShowMessagePopup(GameDefine.GetLocalText(26));
		}
	}

	private IEnumerator PauseNonReStart()
	{
		Dictionary<string, string> dicSend = new Dictionary<string, string>();

		// 유저 ID
		if(GameDefine._playerInfo.PlayerID != string.Empty)
		{
			dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
		}
		else
		{
			if(ObscuredPrefs.HasKey("CenterID"))
			{
				GameDefine._playerInfo.PlayerID = ObscuredPrefs.GetString("CenterID");
				dicSend.Add("userid", GameDefine._playerInfo.PlayerID);
			}
		}
		// 기기 ID
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);

		// Same request body as a stage restart, minus stagenum.
		WWW auth = NetworkManager.Instance.POST2("/nonstop/start", dicSend);
		yield return auth;
		NetworkManager.Instance.HideNetLoading();
		XmlDocument	xmlDocVersion	= new XmlDocument();
		XmlNodeList xmlNodeList 	= null;

		if(auth.error == null) {
			xmlDocVersion.LoadXml(auth.text);
			XmlNode root;
			root                             = xmlDocVersion.DocumentElement;

			#region /* 결과 값 체크 */
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			if(Result == 0)
			{
				// Two tickets are spent, so the timer starts if the count is at the maximum or one
				// above it; with a maximum of 5, holding 6 leaves 4.
				if(GameDefine._playerInfo.PlayerTicket == GameDefine.MaxTicket || GameDefine._playerInfo.PlayerTicket == GameDefine.MaxTicket +1)
				{
					UIManager.Instance.SetTicketCont(true);
					UIManager.Instance.SetTicketStartTime();
				}
				GameDefine._playerInfo.PlayerTicket -= 2;

				int nCont = 0;
				// Hides collected letters so the new non-stop run collects them again.
				for(nCont = 0; nCont <_AlphabetObject.Length; nCont++)
				{
					_AlphabetObject[nCont].SetActive(false);
				}

				GameStart();
				Time.timeScale		= 1;
				// BGM때문에
				SFXController.Instance.StopBGM();

				UIManager.Instance.ShowUI(UIManager.eUI.UI_GameLoading);
			}
			else
			{
				if(Result == 5)
				{
					UIManager.Instance.RestartPopup();
				}
				else
				{
					string strmessage = "Send NonStageStart : " +  Result + "\n" + GameDefine.GetLocalText(26);
					UIManager.Instance.ShowMessagePopup(strmessage);
				}
			}
			#endregion /* 결과 값 체크 */
		}
		else
		{
			UIManager.Instance.ShowMessagePopup(GameDefine.GetLocalText(26));
		}
	}

	// 카운트 다운후 진행을 시작 할 수 있다
	public void FinishCount()
	{
		// Counter finish callback, installed in Initialize, that ends the pause once the count
		// reaches its end.
		_gameManager.GamePause();
		_bGamePause = false;
	}


	public void ShowSkillEffect(string strText)
	{		
		_SkillEffect.GetComponent<UILabel>().text = strText;
		_SkillEffect.SetActive(true);
	}

	public void HideSkillEffect()
	{
		_SkillEffect.SetActive(false);
		
		_SkillEffect.GetComponent<TweenPosition>().enabled = true;
	}

	public void ShowSkillCount(string strText)
	{		
		_SkillCount.GetComponent<UILabel>().text = strText;
		_SkillCount.SetActive(true);
	}

	public void HideSkillCount()
	{
		_SkillCount.SetActive(false);
		_SkillCount.GetComponent<TweenAlpha>().enabled = true;
	}

	public void DrawGainScore(int nScore)
	{
		
		if(_scoreLabel != null)
		{
			// Score text is formatted by GetStringByCurrency.
			_scoreLabel.text = GameDefine.GetStringByCurrency(nScore);
		}
	}

	public void DrawGainGold(int nGold)
	{
		if(_goldLabel != null)
		{
			_goldLabel.text = GameDefine.GetStringByCurrency(nGold);
		}
	}

	// 체력바 길이 최대/최소 설정
	// 체력 갱신은 SetHp()
	public void SetMaxHealth(float fMaxHealth)
	{
		// Bar width scales with max health at 0.0075 per point, so 100 health gives an x scale of
		// 0.75 and about 133 gives 1.0.
		float fScale = fMaxHealth * 0.0075f;
		_hpSlider.transform.localScale		= new Vector3(fScale, 1.0f, 1.0f);
		_fMaxHealth							= fMaxHealth;
		// The foreground fill is reset to full and the danger state cleared for the new bar.
		_foreBG.GetComponent<UISprite>().fillAmount							= 1.0f;

		_bDanger							= false;
	}

	public void SetBossMaxHealth(float fMaxHealth)
	{
		_fBossMaxHealth						= fMaxHealth;
	}

	void RepeatDamage()
	{
		// Each flash rises over 0.1 seconds, and SetHp repeats it every 0.4 seconds.
		SetDamage(0.1f);
	}

	public void SetDamage(float ftime)
	{	
		StartCoroutine("SetDamageRemain", ftime);
	}

	private IEnumerator SetDamageRemain(float ftime)
	{
		// Alpha lerps from its current value toward 1 while t runs 0 to 1 over ftime seconds, then
		// toward 0 but stops at t 0.5 and snaps to 0; with ftime 0.1 that is about 0.1 seconds up
		// and 0.05 down.
		float _alpha	= _damage.alpha;
		float t			= 0.0f;
		float value		= 0.0f;

		t				= 0.0f;
		while (t < 1.0f)
		{
			value		= Mathf.Lerp(_alpha, 1f, t);
			_damage.alpha	= value;
			yield return null;
			t += Time.deltaTime / ftime;
		}	
		
		_alpha			= _damage.alpha;
		t				= 0.0f;
		while (t < 0.5f)
		{
			value		= Mathf.Lerp(_alpha, 0f, t);
			_damage.alpha= value;
			yield return null;
			t += Time.deltaTime / ftime;
		}	
		_damage.alpha	= 0.0f;
	}

	public void SetHp(float fCurHp)
	{
		// 체력바 보이는 길이 갱신(길이 최대/최소는 SetMaxHealth
		_hpSlider.value = (fCurHp) / _fMaxHealth;
		// The foreground fill tweens to the new ratio over 0.8 seconds, trailing the slider.
		TweenSpriteFillAmount.Begin(_foreBG, 0.8f, _hpSlider.value);

		// Danger starts at a ratio of 0.1 or less and ends above 0.1; the flag stops repeats from
		// stacking.
		if(!_bDanger && _hpSlider.value <=0.1f)
		{
			_bDanger = true;
			// First flash starts immediately, then repeats every 0.4 seconds.
			InvokeRepeating("RepeatDamage", 0, 0.4f);
		}
		else if(_bDanger && _hpSlider.value >0.1f)
		{
			_bDanger = false;
			CancelInvoke("RepeatDamage");
		}
	}

	public void SetFeverCount(float fCurCount)
	{
		// 쇼타임 상태에서는 게이지 안붙는다.
		if(GameDefine.bShowTime)
			return;

		// Points add up across calls; five calls of 10 reach 50, filling the gauge to 1.0.
		_fCurFeverCount		+= fCurCount;
		_feverTimeSlider.value				= _fCurFeverCount / _fMaxFeverCount;

		// A full gauge sets the show time flag, tells the manager, calls SetComboHide now and
		// again after 4 seconds, and ends show time after 7 seconds.
		if(_feverTimeSlider.value >= 1.0f) {
			GameDefine.bShowTime = true;
			_gameManager.SetShowTime();
			StartCoroutine("ComboHide", 4.0f);
			StartCoroutine("IsShowTime", 7.0f);
		}
	}

	public void SetLongACount(float fCurTime)
	{
		_fCurLongATimer		= fCurTime;
	}

	public void ResetFeverCount()
	{
		_fCurFeverCount		= 0;
		_feverTimeSlider.value				= 0;
	}

	public void ResetLongATimer()
	{
		_fCurLongATimer		= 0;
	}

	IEnumerator ComboHide(float fTime)
	{
		_gameHit.SetComboHide();
		yield return new WaitForSeconds(fTime);
		_gameHit.SetComboHide();
	}

	IEnumerator IsShowTime(float fTime)
	{
		// Range with int bounds excludes 2, so each of the two sounds has an even chance.
		int ran = UnityEngine.Random.Range(0, 2);
		if(ran == 0)
		{
			SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.FV_Fever);
		}
		else
		{
			SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.SWAG);
		}
		yield return new WaitForSeconds(fTime);
		// Show time ends through the same SetShowTime call, now with the flag cleared, and the
		// gauge is zeroed.
		GameDefine.bShowTime = false;
		_gameManager.SetShowTime();
		ResetFeverCount();
	}

	public void SetBossHp(float fCurBossHp)
	{
		// SetBossMaxHealth must run first, since its value is the divisor.
		_bossHpSlider.value					= (fCurBossHp) / _fBossMaxHealth;
	}

	public void SetMainGameManager(GameManager game)
	{
		_gameManager = game;
	}

	public void SetPlayerController(PlayerController player)
	{
		_playerController = player;
	}

	// Play Time active
	public void Reset()
	{
		// Clears the shared combo counters and show time flag, zeroes both labels and puts the
		// marker back at -130 before choosing which groups to show.
		GameDefine.nComboCount = 0;
		GameDefine.nMaxComboCount = 0;
		GameDefine.bShowTime = false;
		DrawGainGold(0);
		DrawGainScore(0);
		_gameHit.ResetHit();
		_gameHit._bisHide = false;

		Vector3 vec = _CharDistance.transform.localPosition;
		vec.x = -130f;
		_CharDistance.transform.localPosition = vec;

		int nCount;
		// Checks the boss stage first, then the ShowTime scene, then non-stop mode, then a normal
		// stage; each branch hides just one group, except a normal stage, which hides none, and
		// only the boss branch shows the boss bar.
		if(GameDefine.bBoss)
		{
			for(nCount = 0; nCount < ShowTimeHide.Length; nCount++)
			{
				ShowTimeHide[nCount].SetActive(true);
			}
			for(nCount = 0; nCount < NonStopHide.Length; nCount++)
			{
				NonStopHide[nCount].SetActive(true);
			}
			
			_ShowTimeTitle.SetActive(false);
			for(nCount = 0; nCount < bossHide.Length; nCount++)
			{
				bossHide[nCount].SetActive(false);
			}
			_bossHpSlider.gameObject.SetActive(true);
		}
		else if(Application.loadedLevelName.Equals("ShowTime"))
		{
			for(nCount = 0; nCount < bossHide.Length; nCount++)
			{
				bossHide[nCount].SetActive(true);
			}
			for(nCount = 0; nCount < NonStopHide.Length; nCount++)
			{
				NonStopHide[nCount].SetActive(true);
			}

			_ShowTimeTitle.SetActive(false);
			for(nCount = 0; nCount < ShowTimeHide.Length; nCount++)
			{
				ShowTimeHide[nCount].SetActive(false);
			}
			_bossHpSlider.gameObject.SetActive(false);
		}
		else if(GameDefine.bISNonStopMode)
		{
			for(nCount = 0; nCount < bossHide.Length; nCount++)
			{
				bossHide[nCount].SetActive(true);
			}
			for(nCount = 0; nCount < ShowTimeHide.Length; nCount++)
			{
				ShowTimeHide[nCount].SetActive(true);
			}
			_bossHpSlider.gameObject.SetActive(false);
			for(nCount = 0; nCount < NonStopHide.Length; nCount++)
			{
				NonStopHide[nCount].SetActive(false);
			}
			_ShowTimeTitle.SetActive(true);
		}
		else
		{
			for(nCount = 0; nCount < bossHide.Length; nCount++)
			{
				bossHide[nCount].SetActive(true);
			}
			for(nCount = 0; nCount < NonStopHide.Length; nCount++)
			{
				NonStopHide[nCount].SetActive(true);
			}
			
			_ShowTimeTitle.SetActive(false);
			for(nCount = 0; nCount < ShowTimeHide.Length; nCount++)
			{
				ShowTimeHide[nCount].SetActive(true);
			}
			_bossHpSlider.gameObject.SetActive(false);
		}
	}

	// title active
	public void GameStart()
	{
		OpenStory.SetActive(false);
		for (int i=0; i< hideAndShow.Length; i++ )
				hideAndShow[i].SetActive(true);

		Reset();
		
		_counter.SetCount(3);
	}

	public void StopBeatSound()
	{
		// With the state at None, Update also stops moving the marker and draining the gauge.
		_gameManager.GameState  = eGameState.None;
	}

	public void OpenAlphabet(string strName)
	{
		// Takes the single character at index 9 as the key, so strName must be at least 10
		// characters or Substring throws; a tenth character of "A" reveals the object named "A".
		string strKey = strName.Substring(9, 1);

		int nCount = 0;
		for(int nCheck = 0; nCheck < _AlphabetObject.Length; nCheck++)
		{
			if(_AlphabetObject[nCheck].name.Equals(strKey))
			{
				_AlphabetObject[nCheck].SetActive(true);
			}

			// Counts after the possible activation; activeInHierarchy also needs the parents
			// active.
			if(_AlphabetObject[nCheck].activeInHierarchy)
				nCount++;
		}

		// Once every letter is visible, goShowTime is set; Show clears it on the next play.
		if(nCount == _AlphabetObject.Length)
		{
			GameDefine.goShowTime = true;
		}
	}
}

/// <summary>
/// Serializable so UIGamePause._missions can hold these lines in the Unity inspector.
/// </summary>
[System.Serializable]
public class GamePauseMission
{
	public GameObject	_missionGo;
	public UILabel		_missionLabel;
	public UISprite		_successSprite;
	private bool 		_bMissionClear = false;

	public void SetActive(bool bActive)
	{
		NGUITools.SetActive(_missionGo, bActive);
	}

	public void SetMission(string szMission, bool bClear)
	{
		// Shows the line, sets its text and badge, then centers the whole line.
		SetActive(true);

		if(_missionLabel != null)
		{
			_missionLabel.text		= szMission;
		}
		SetMissionClear(bClear);

		// 달성 딱지가 총 길이에 포함되므로 길이를 구하여 문구 offset을 구한다.
		float _fOffset				= (_missionLabel.width + _successSprite.width) * 0.5f;
		// A 200-wide label and a 40-wide badge give an offset of 120, moving the line to x -120
		// while y and z stay the same.
		_missionGo.transform.localPosition	= new Vector3(-_fOffset, _missionGo.transform.localPosition.y, _missionGo.transform.localPosition.z);
		
	}

	public void SetMissionClear(bool bClear)
	{
		_bMissionClear				= bClear;
		if(_successSprite != null)
		{
			// The success badge is hidden unless the mission is cleared.
			_successSprite.enabled = bClear;
		}
	}

	public void Reset()
	{
		// Resetting leaves the line active with empty text and no badge, since SetMission
		// activates it.
		SetMission(string.Empty, false);
	}
}
public class UIGamePause : UIBase
{
	/// <summary>
	/// Passed to UIGame.OnDecisionPauseMenu to pick exit, continue or restart.
	/// </summary>
	public enum eMenuType
	{
		Exit = 0,
		Continue,
		Restart
	};

	private UIGame					_gameUI;
	public GamePauseMission[]		_missions;

	public override void Show()
	{
		NGUITools.SetActive(gameObject, true);

		if(!_bInitialized)
		{
			Initialize();
		}
	}

	public override void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}

	public override void Initialize()
	{
		if(_gameUI == null)
		{
			// The UIGame component is looked up once through UIManager and kept.
			_gameUI			= UIManager.Instance.GetUIComponent<UIGame>();
		}
		_bInitialized		= true;

	}

	// 나가기 버튼
	private void OnBtnExit(UIPelnevanButton sender)
	{
		// The menu hides first, then UIGame stops coroutines and loads the lobby.
		UIManager.Instance.HideUI(UIManager.eUI.UI_GamePause);
		_gameUI.OnDecisionPauseMenu(UIGamePause.eMenuType.Exit);
	}

	// 계속하기 버튼
	public void OnBtnContinue()
	{
		UIManager.Instance.HideUI(UIManager.eUI.UI_GamePause);
		_gameUI.OnDecisionPauseMenu(UIGamePause.eMenuType.Continue);
	}

	// 다시하기 버튼
	public void OnBtnRestart()
	{
		// With no tickets left RestartPopup opens; otherwise RestartMessagePopup opens with text
		// id 39.
		if(GameDefine._playerInfo.PlayerTicket <= 0)
		{
			UIManager.Instance.RestartPopup();
		}
		else
		{
			UIManager.Instance.RestartMessagePopup(39);
		}
	}
}
