/*
 * Runs one rhythm stage from start to result screen. Start clears the shared GameDefine counters
 * and picks NonStopMain or MainManager by GameDefine.bISNonStopMode as the delegate for note
 * level, finish checks and object spawning. It then spawns the hidden player and optional pet and
 * waits in Wait until the UI countdown calls GameStart. Per hit, AddDefeatNum and
 * AddSkillDefeatNum grade and add to result, while Update polls the die, boss and finish flags
 * each frame and walks GameState through Dialogue or End to the result UI. Pet skills run on
 * InvokeRepeating timers set in SpawnPlayer and stop when CancelInvoke runs at game end.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public PlayerController playerController;

    /// <summary>
    /// Timing windows in seconds for the absolute offset passed to AddDefeatNum, tested from the
    /// tightest up; the first window the offset falls under decides the grade.
    /// </summary>
    public const float ATTACK_TIME_PERFECT = 0.10f;
    public const float ATTACK_TIME_EXCELLENT = 0.14f;
    public const float ATTACK_TIME_GREAT = 0.20f;
    public const float ATTACK_TIME_GOOD = 0.33f;

    /// <summary>
    /// Base points per hit, looked up through a table indexed by the evaluation value;
    /// eval_rate_good (100) also serves as the upper bound of the critical roll.
    /// </summary>
    private const float eval_rate_good = 100f;
    private const float eval_rate_great = 200f;
    private const float eval_rate_excellent = 300f;
    private const float eval_rate_perfect = 400f;

    public GameObject FeverTimeObject;

    public GameObject DirectLight;
    private AudioSource _BeatSound;
    private UIGame _gameUI;
    private BGMManager _bgmmanager;

    private MainManager _mainManager;
    private NonStopMain _NonStopMain;

    private GameObject currentPlayer;
    private Camera cam;
    private bool shake;
    private Vector3 tempPos;
    public static string[] evaluationStr = { "cool", "good", "great", "perfect", "miss" };
    private float _attack_Time;
    /// <summary>
    /// Goes Wait (Start) to Play (GameStart) to Dialogue or End, then None while the end handling
    /// runs once, then back to Wait.
    /// </summary>
    private eGameState _eStageState;

    public eGameState GameState
    {
        get
        {
            return this._eStageState;
        }
        set
        {
            this._eStageState = value;
        }
    }

    /// <summary>
    /// Light intensity saved by SetShowTime before dimming; 0 means nothing was saved, and Update
    /// eases the light back to it once show time ends.
    /// </summary>
    private float _LightIntensity;

    public BGMManager GetBGMManager()
    {
        return _bgmmanager;
    }

    /// <summary>
    /// Hit count the all-combo and all-perfect checks compare against, read per difficulty in
    /// Start; left at its default 0 in non-stop mode and in the ShowTime scene.
    /// </summary>
    private int _StageAllComboCount;

    public float GetCurBGMTime()
    {
        return _bgmmanager.GetCurMusicTime();
    }

    public MainManager GetMainManager()
    {
        return _mainManager;
    }

    public NonStopMain GetNonStopManager()
    {
        return _NonStopMain;
    }

    private int nNoteLevel;

    public int GetNoteLevel()
    {
        return nNoteLevel;
    }

    /// <summary>
    /// Object name handed to the stage manager when a pet's spawn or change skill fires; empty
    /// unless the selected pet has a Drow skill.
    /// </summary>
    private string _PetDrowObject;
    public FigureInfo figureInfo;
    private GameObject _PetSkillChangeEffect;

    public EVALUATION evaluation = EVALUATION.NONE;
    /// <summary>
    /// Per-stage tally: eval_count is indexed by the EVALUATION value of each hit, score is the
    /// running total drawn in the UI, and objDestroyScore collects box destruction points apart
    /// from score.
    /// </summary>
    public struct Result
    {
        public int enemy_defeat_num;
        public int[] eval_count;
        public int rank;
        public float score;
        public float objDestroyScore;
        public float score_max;
    }

    public Result result;

    public int eval_rate = 1;
    /// <summary>
    /// Multiplies every hit's base points in both Add methods; evalRange below widens all four
    /// timing windows, passiveEvalRange only the perfect one.
    /// </summary>
    public float eval_plus_point = 1.0f;
    public float evalRange = 0.0f;
    public float passiveEvalRange = 0.0f;

    // Use this for initialization
    void Start()
    {
        cam = GetComponent<Camera>();
        shake = false;
        // Resting camera position, restored after each shake and on pause.
        tempPos = cam.transform.position;
        Debug.Log("GameManager Start!");
        // These GameDefine values are static and outlive the stage, so they are cleared before any
        // hit is counted.
        GameDefine.nGetGameCoin = 0;
        GameDefine.nMaxComboCount = 0;
        GameDefine.nComboCount = 0;
        GameDefine.bPlayerDie = false;
        GameDefine.bBossDie = false;
        _PetDrowObject = string.Empty;
        _bgmmanager = GetComponent<BGMManager>();

        // Only one of _NonStopMain and _mainManager is set; the later delegating methods branch on
        // this same flag, so it has to keep its value for the whole stage.
        if (GameDefine.bISNonStopMode)
        {
            _NonStopMain = GetComponent<NonStopMain>();
            nNoteLevel = _NonStopMain.GetNoteLevel();
        }
        else
        {
            _mainManager = GetComponent<MainManager>();
            nNoteLevel = _mainManager.GetNoteLevel();
        }

        _gameUI = UIManager.Instance.GetUIComponent<UIGame>();
        _gameUI.SetMainGameManager(this);
        UIManager.Instance.ShowUI(UIManager.eUI.UI_Game);
        // GameStart unsubscribes itself, so the countdown moves the state to Play once.
        _gameUI._counter._onFinish += GameStart;
        _gameUI.Reset();
        SpawnPlayer();

        result.enemy_defeat_num = 0;
        // Six slots indexed by the EVALUATION value of each hit.
        result.eval_count = new int[6];
        result.rank = 0;
        result.score = 0;
        result.score_max = 0;
        // A separate AudioSource on this object plays the hit sound at 30% volume through
        // BeatSoundPlay.
        _BeatSound = this.gameObject.AddComponent<AudioSource>();
        _BeatSound.volume = 0.3f;
        _BeatSound.clip = Resources.Load("Sound/Effect/Hit_4") as AudioClip;
        for (int i = 0; i < result.eval_count.Length; ++i)
        {
            result.eval_count[i] = 0;
        }
        if (GameDefine.bISNonStopMode == false)
        {
            if (Application.loadedLevelName.Equals("ShowTime") == false)
            {
                // Difficulty picks which of the stage's three all-combo counts applies: normal,
                // hard or extreme.
                if (GameDefine.nCurStageLevel == (int)eSTAGE_TYPE.Normal)
                {
                    _StageAllComboCount = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].AllCombo_NM;
                }
                else if (GameDefine.nCurStageLevel == (int)eSTAGE_TYPE.Hard)
                {
                    _StageAllComboCount = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].AllCombo_HD;
                }
                else if (GameDefine.nCurStageLevel == (int)eSTAGE_TYPE.Extreme)
                {
                    _StageAllComboCount = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].AllCombo_EX;
                }
            }
        }
        // Stays in Wait until the countdown fires GameStart; Update's finish check needs Play.
        _eStageState = eGameState.Wait;

        // Everyplay recording starts only when the platform supports it and GameDefine.bRecStart
        // is set; GamePause resumes it after a pause.
        if (Everyplay.IsRecordingSupported() && GameDefine.bRecStart)
        {
            Everyplay.StartRecording();
        }
    }

    private void SpawnPlayer()
    {
        // Takes the selected figure's data and sets its level to the one the player owns; the
        // level later serves as a 1-based index into passive value tables, so level 1 reads
        // fLevelValue[0].
        figureInfo = GameDefine.dicCharacterInfo[GameDefine._playerInfo.PlayerSelectFigure];
        PlayerFigure _playerfigure = GameDefine._playerInfo.GetFigureInfo(figureInfo.nID);
        figureInfo.byLevel = (byte)_playerfigure._nFigureLevel;
        currentPlayer = Instantiate(Resources.Load("Prefabs/RealChar/" + figureInfo.szCharPrefabName)) as GameObject;
        // Unity appends (Clone) to instantiated names; stripping it leaves the prefab name.
        currentPlayer.name = currentPlayer.name.Replace("(Clone)", string.Empty);
        playerController = currentPlayer.GetComponent<PlayerController>();
        // Non-stop mode takes critical and defence from the player's own stats, story stages from
        // the figure's.
        if (GameDefine.bISNonStopMode)
            playerController.critical = (GameDefine.dicCriticalInfo[(byte)GameDefine._playerInfo.PlayerCritical].fcritical);
        else
            playerController.critical = (GameDefine.dicCriticalInfo[figureInfo.byCritical].fcritical);

        if (GameDefine.bISNonStopMode)
            playerController.defence = (GameDefine.dicDefenseInfo[(byte)GameDefine._playerInfo.PlayerDefense].fdefense);
        else
            playerController.defence = GameDefine.dicDefenseInfo[figureInfo.byDefensive].fdefense;

        // With 1 here, AddSkillDefeatNum's percent bonus becomes a factor of 1.01.
        playerController.jumsuPercent = 1;
        int nMissionID = 0;

        playerController.jumpHeight = 6.5f;
        GameDefine.bySkillCount = 0;
        GameDefine.bSkillUseComplete = true;

        // Figure passive 8 widens only the perfect window by its level value, e.g. 0.03 makes it
        // 0.13 s when evalRange is 0.
        if (figureInfo.byPassiveA == 8)
        {
            passiveEvalRange += (GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1]);
        }

        if (ObscuredPrefs.HasKey("SelectedPetID"))
        {
            playerController.petEnum = (Pet)ObscuredPrefs.GetInt("SelectedPetID");
            playerController.petObj = Instantiate(Resources.Load("Prefabs/Pet/" + playerController.petEnum.ToString())) as GameObject;
            string _petLevel = ObscuredPrefs.GetString("MyPets");
            // The pet's level is the one digit at the pet's enum position in the stored MyPets
            // string, so it runs 0 to 9.
            int _petlvl = int.Parse(_petLevel.Substring((int)playerController.petEnum, 1));
            PetInfo _petInfo = GameDefine.dicPetInfo[(int)playerController.petEnum];

            // Pet passive 9 repeats AlphabetCreate every level-value seconds, in non-stop mode
            // only; pet passive 8 widens the perfect window like figure passive 8, and the two add
            // up.
            if (_petInfo.Passive == 9)
            {
                float _petTime = GameDefine.dicPassiveInfo[((byte)_petInfo.Passive)].fLevelValue[_petlvl - 1];

                if (GameDefine.bISNonStopMode)
                    InvokeRepeating("AlphabetCreate", _petTime, _petTime);
            }
            else if (_petInfo.Passive == 8)
            {
                passiveEvalRange += (GameDefine.dicPassiveInfo[((byte)_petInfo.Passive)].fLevelValue[_petlvl - 1]);
            }

            // Pets with no passive but a Drow skill act on a timer: Drow 9, 10 and 16 transform
            // existing enemies, all others spawn _PetDrowObject.
            if (_petInfo.Passive == 0 && _petInfo.Drow != 0)
            {
                float _petTime = GameDefine.dicDrowInfo[_petInfo.Drow].fLevelValue[_petlvl - 1];
                int _drowObjID = GameDefine.dicDrowInfo[_petInfo.Drow].nObjectID;
                _PetDrowObject = GameDefine.dicDrowObject[_drowObjID];
                if (_petInfo.Drow == 9 || _petInfo.Drow == 10 || _petInfo.Drow == 16)
                {
                    InvokeRepeating("ChangePetSkillObject", _petTime, _petTime);
                }
                else
                    InvokeRepeating("CreatPetSkillObject", _petTime, _petTime);
            }
        }

        // Each difficulty owns three mission fields in the stage info (1-3, 4-6, 7-9), loaded into
        // currStageMission slots 0 to 2.
        if (GameDefine.nCurStageLevel == (int)eSTAGE_TYPE.Normal)
        {
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission1;
            GameDefine.SetMission(nMissionID, 0, out GameDefine.currStageMission[0]);

            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission2;
            GameDefine.SetMission(nMissionID, 1, out GameDefine.currStageMission[1]);

            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission3;
            GameDefine.SetMission(nMissionID, 2, out GameDefine.currStageMission[2]);
        }
        else if (GameDefine.nCurStageLevel == (int)eSTAGE_TYPE.Hard)
        {
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission4;
            GameDefine.SetMission(nMissionID, 0, out GameDefine.currStageMission[0]);

            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission5;
            GameDefine.SetMission(nMissionID, 1, out GameDefine.currStageMission[1]);

            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission6;
            GameDefine.SetMission(nMissionID, 2, out GameDefine.currStageMission[2]);
        }
        else if (GameDefine.nCurStageLevel == (int)eSTAGE_TYPE.Extreme)
        {
            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission7;
            GameDefine.SetMission(nMissionID, 0, out GameDefine.currStageMission[0]);

            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission8;
            GameDefine.SetMission(nMissionID, 1, out GameDefine.currStageMission[1]);

            nMissionID = GameDefine.dicStageInfo[GameDefine.nCurStageNumber].nMission9;
            GameDefine.SetMission(nMissionID, 2, out GameDefine.currStageMission[2]);
        }
        // Without a selected pet no pet object was made.
        if (playerController.petObj != null)
            playerController.petObj.SetActive(false);
        // The player stays inactive until Update sees scrolling start.
        playerController.gameObject.SetActive(false);
        if (Application.loadedLevelName.Equals("ShowTime"))
        {
            playerController.SetIsShowTimeScene(true);
        }
        else
        {
            playerController.SetIsShowTimeScene(false);
        }
    }

    /// <summary>
    /// Pet passive 9 skill: flies the pet through three fixed points and back to where it started
    /// over 4 s with a bounce ease, plays its skill animation and effect, then asks NonStopMain for
    /// a letter 0.55 s later.
    /// </summary>
    private void AlphabetCreate()
    {
        Vector3 _petPos = playerController.petObj.transform.position;
        Hashtable h = new Hashtable();
        Vector3[] paths = new Vector3[4];
        paths[0] = new Vector3(-2f, 0.546f, 0f);
        paths[1] = new Vector3(-0.8f, 1.200f, 0f);
        paths[2] = new Vector3(0.1f, 0.1f, 0f);
        paths[3] = _petPos;

        h.Add("path", paths);
        h.Add("time", 4f);
        h.Add("easeType", "bounce");

        iTween.MoveTo(playerController.petObj, h);
        playerController.petObj.GetComponent<Animator>().SetBool("Skill", true);
        playerController._attackCollider.effect.playPetSkillEffect(this.transform.localPosition);

        Invoke("CAlphabetSpawn", 0.55f);
    }

    private void CAlphabetSpawn()
    {
        if (GameDefine.bISNonStopMode)
        {
            _NonStopMain.CreateAlphabet();
        }
    }

    /// <summary>
    /// Spawn-type Drow skill: same flight as AlphabetCreate, but skipped while the pet is inactive,
    /// that is before Update activates it; 0.55 s later EnemySpawn makes _PetDrowObject through
    /// whichever manager is live.
    /// </summary>
    private void CreatPetSkillObject()
    {
        if (!playerController.petObj.activeInHierarchy)
            return;

        Vector3 _petPos = playerController.petObj.transform.position;
        Hashtable h = new Hashtable();
        Vector3[] paths = new Vector3[4];
        paths[0] = new Vector3(-2f, 0.546f, 0f);
        paths[1] = new Vector3(-0.8f, 1.200f, 0f);
        paths[2] = new Vector3(0.1f, 0.1f, 0f);
        paths[3] = _petPos;

        h.Add("path", paths);
        h.Add("time", 4f);
        h.Add("easeType", "bounce");


        iTween.MoveTo(playerController.petObj, h);
        playerController.petObj.GetComponent<Animator>().SetBool("Skill", true);
        playerController._attackCollider.effect.playPetSkillEffect(this.transform.localPosition);

        Invoke("EnemySpawn", 0.55f);
    }

    private void EnemySpawn()
    {
        if (GameDefine.bISNonStopMode)
        {
            _NonStopMain.CreatObject(_PetDrowObject);
        }
        else
            _mainManager.CreatObject(_PetDrowObject);
    }

    /// <summary>
    /// Change-type Drow skill: no flight, only the effect and animation, then after 0.1 s the live
    /// manager changes enemies to _PetDrowObject.
    /// </summary>
    private void ChangePetSkillObject()
    {
        if (!playerController.petObj.activeInHierarchy)
            return;

        PetSkillEffect();
        playerController.petObj.GetComponent<Animator>().SetBool("Skill", true);
        Invoke("PetChangeObject", 0.1f);
    }

    private void PetChangeObject()
    {
        if (GameDefine.bISNonStopMode)
        {
            _NonStopMain.SetChangeEnemy(_PetDrowObject);
        }
        else
            _mainManager.SetChangeEnemy(_PetDrowObject);
    }

    private void ShieldActive()
    {
        playerController.SetShieldActive();
    }

    public void PetSkillEffect()
    {
        Vector3 temp = playerController.petObj.transform.position;

        // The effect is parented to the pet so it moves with it, and NcAutoDestruct is set on it
        // with one-second values.
        _PetSkillChangeEffect =
            Instantiate(Resources.Load("Prefabs/UI/petSkillChangeEffect"), temp, Quaternion.identity) as GameObject;
        _PetSkillChangeEffect.transform.parent = playerController.petObj.transform;
        NcAutoDestruct.CreateAutoDestruct(_PetSkillChangeEffect, 1.0f, 1.0f, true);
    }

    // Update is called once per frame
    void Update()
    {

        // After show time ends, eases the light toward the intensity SetShowTime saved;
        // iTween.FloatUpdate moves it a step per frame at speed 3, and the check stops once the
        // values match.
        if (!GameDefine.bShowTime && _LightIntensity != 0.0f && _LightIntensity != DirectLight.GetComponent<Light>().intensity)
        {
            DirectLight.GetComponent<Light>().intensity = iTween.FloatUpdate(DirectLight.GetComponent<Light>().intensity, _LightIntensity, 3f);
        }

        // Shows the player and pet hidden in SpawnPlayer once scrolling runs; this repeats every
        // frame while bStopScroll is false.
        if (!GameDefine.bStopScroll && playerController != null)
        {
            if (playerController.petObj != null)
                playerController.petObj.SetActive(true);
            playerController.gameObject.SetActive(true);
        }

        // Lose
        if (GameDefine.bPlayerDie || GameState == eGameState.End)
        {
            // Runs every frame while the player is dead or the state is End: music paused, the
            // alphabet timer and UI damage repeat cancelled, long attack released; a death during
            // Play becomes End, so the End block below handles it in the same frame.
            _bgmmanager.SetPauseBGM();
            CancelInvoke("AlphabetCreate");
            _gameUI.CancelInvoke("RepeatDamage");
            if (GameState == eGameState.Play)
            {
                GameState = eGameState.End;
            }

            _gameUI.OnReleaseLongAttack();
        }

        // Win
        if (GameDefine.bBossDie || (GameState == eGameState.Play && IsFinishGame()))
        {
            // Win when the boss dies or the live manager reports the chart finished during Play;
            // clearing bBossDie makes this branch run once, and story stages whose Story_End is
            // not the text "null" go to Dialogue, others to End.
            GameDefine.bBossDie = false;
            _bgmmanager.SetPauseBGM();
            CancelInvoke("AlphabetCreate");
            _gameUI.CancelInvoke("RepeatDamage");
            _gameUI.OnReleaseLongAttack();
            if (GameDefine.bISNonStopMode == false)
            {
                if (GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].Story_End != "null")
                {
                    _eStageState = eGameState.Dialogue;
                }
                else
                    GameState = eGameState.End;
            }
            else
                GameState = eGameState.End;
        }

        if (GameState == eGameState.Dialogue)
        {
            // Dialogue runs once: coroutines, camera shake included, stop, the state drops to None
            // and the UI takes over; the return skips the End block this frame.
            StopAllCoroutines();
            GameState = eGameState.None;
            _gameUI.DialogueShow();
            return;
        }

        // End of Game
        if (GameState == eGameState.End)
        {
            // Setting None first makes this block run once; CancelInvoke with no name stops every
            // pending Invoke on this component, pet skill timers included.
            GameState = eGameState.None;
            GameDefine.bShowTime = false;
            CancelInvoke();
            // Victory
            if (!GameDefine.bPlayerDie)
            {
                // Victory only: updates the finish and combo missions, and gives each NoMiss
                // mission slot a star only if no hit was counted as MISS.
                GameDefine.CalcStageMissionCondition(MISSION.MISSION_Finish);
                GameDefine.CalcStageMissionCondition(MISSION.MISSION_Combo);
                for (int i = 0; i < 3; ++i)
                {
                    // missionType is a string, so it is compared to the enum's name.
                    if (GameDefine.currStageMission[i].missionType.CompareTo(MISSION.MISSION_NoMiss.ToString()) == 0)
                    {
                        if (result.eval_count[(int)EVALUATION.MISS] < 1)
                        {
                            GameDefine.byStar[i] = 1;
                        }
                        else
                            GameDefine.byStar[i] = 0;
                    }
                }
            }
            // The result screen receives 0 here for stage clear.
            int _stageClear = 0;
            // State returns to Wait, as after Start.
            _eStageState = eGameState.Wait;


            // The ShowTime scene shows no result screen: earned coins, floored to whole coins, go
            // out through NetworkManager.SendReward, then the counter is cleared and the stage
            // level set to lobby.
            if (Application.loadedLevelName.Equals("ShowTime"))
            {
                NetworkManager.Instance.SendReward("coin", Mathf.FloorToInt(GameDefine.nGetGameCoin).ToString(), "ShowTime", null);
                GameDefine.nGetGameCoin = 0;
                GameDefine.nCurStageLevel = StageLevel.LEVEL_LOBBY;
            }
            else
            {
                // Other scenes show the result UI for the current mode, passing this manager, the
                // score and figureInfo by ref.
                if (GameDefine.bISNonStopMode)
                {
                    UIManager.Instance.ShowUI(UIManager.eUI.UI_NonStopResult);
                    UINonStopResult _nonstopResult = UIManager.Instance.GetUIComponent<UINonStopResult>();
                    if (_nonstopResult != null)
                    {
                        _nonstopResult.StartResult(this, result.score, ref figureInfo);
                    }
                }
                else
                {
                    UIManager.Instance.ShowUI(UIManager.eUI.UI_GameResult);
                    UIGameResult _result = UIManager.Instance.GetUIComponent<UIGameResult>();
                    if (_result != null)
                    {
                        _result.StartResult(this, result.score, _stageClear, ref figureInfo);
                    }
                }
            }
        }
    }

    private bool IsFinishGame()
    {
        if (GameDefine.bISNonStopMode)
        {
            return _NonStopMain.IsFinishGame();
        }
        else
            return _mainManager.IsFinishGame();
    }

    public float GetLastTime()
    {
        if (GameDefine.bISNonStopMode)
        {
            return _NonStopMain.GetLastTime();
        }
        else
            return _mainManager.GetLastTime();
    }

    public void SetTimeScale(float time)
    {
        Time.timeScale = time;
    }

    /// <summary>
    /// Grades one hit from its timing offset, counts it and adds its points. Only the perfect
    /// window adds passiveEvalRange: time -0.12 with evalRange 0 and passiveEvalRange 0.03 gives
    /// 0.12 &lt; 0.13, a perfect-tier hit, while 0.35 misses every window and still ends up GOOD
    /// below.
    /// </summary>
    public void AddDefeatNum(float time)
    {
        evaluation = EVALUATION.NONE;
        _attack_Time = Mathf.Abs(time);

        if (_attack_Time < ATTACK_TIME_PERFECT + evalRange + passiveEvalRange)
        {
            // Inside the perfect window a roll in [0,100) above playerController.critical gives
            // PERFECT, otherwise CRITICAL, so critical 15 means about a 15% chance of CRITICAL;
            // both count toward the perfect mission.
            float _random = Random.Range(0.0f, eval_rate_good);
            if (_random > playerController.critical)
            {
                evaluation = EVALUATION.PERFECT;
                GameDefine.CalcStageMissionCondition(MISSION.MISSION_Perfect);
            }
            else
            {
                evaluation = EVALUATION.CRITICAL;
                GameDefine.CalcStageMissionCondition(MISSION.MISSION_Perfect);
                //critical passive
                if (figureInfo.byPassiveA == 10)
                {
                    float combo = GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1];
                    GameDefine.nMaxComboCount += (int)combo;
                    _gameUI.ShowSkillEffect(
                        string.Format(" + {0} COMBO", combo));
                }
                else if (figureInfo.byPassiveA == 11)
                {
                    float hp = GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1];
                    playerController.health += hp;
                    _gameUI.SetHp(playerController.health);
                    _gameUI.ShowSkillEffect(
                        string.Format("+ {0} HP", hp));
                    if (playerController.pPetInfo.Passive == 38)
                    {
                        float score = GameDefine.dicPassiveInfo[((byte)(playerController.pPetInfo.Passive))].fLevelValue[playerController.pPetInfo.nLevel - 1];
                        result.score += score;

                        _gameUI.ShowSkillEffect(
                            string.Format("+ {0} SCORE(PetSkill)", (int)score));
                        _gameUI.DrawGainScore(Mathf.FloorToInt(result.score));
                    }
                    else if (playerController.pPetInfo.Passive == 41)
                    {
                        float _value = GameDefine.dicPassiveInfo[((byte)(playerController.pPetInfo.Passive))].fLevelValue[playerController.pPetInfo.nLevel - 1];
                        GameDefine.nGetGameCoin += _value;
                        _gameUI.DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
                        _gameUI.ShowSkillEffect(
                            string.Format("+ {0} COIN(PetSkill)", (int)_value));
                    }
                    if (playerController._EffectSkill != null)
                        playerController._EffectSkill.SetActive(true);
                }
                // Pet passives 10, 37 and 39 trigger on any critical hit, whatever the figure's
                // own passive is. The player read the pet and its level at start (empty without a pet).
                int _petlvl = playerController.pPetInfo.nLevel;
                PetInfo _petInfo = playerController.pPetInfo;
                if (_petInfo.Passive == 10)
                {
                    PetSkillEffect();
                    playerController.petObj.GetComponent<Animator>().SetBool("Skill", true);
                    // The bonus raises the live combo and lowers _nSkillCombo by the same amount.
                    int combo = (int)GameDefine.dicPassiveInfo[((byte)(_petInfo.Passive))].fLevelValue[_petlvl - 1];
                    GameDefine.nComboCount += combo;
                    playerController._nSkillCombo -= combo;
                    _gameUI._gameHit.SetHit(GameDefine.nComboCount);
                    _gameUI.ShowSkillEffect(
                       string.Format(" + {0} BONUS COMBO", combo));
                }
                else if (_petInfo.Passive == 37)
                {
                    float score = GameDefine.dicPassiveInfo[((byte)(_petInfo.Passive))].fLevelValue[_petlvl - 1];
                    result.score += score;

                    _gameUI.ShowSkillEffect(
                        string.Format("+ {0} SCORE(PetSkill)", (int)score));
                    _gameUI.DrawGainScore(Mathf.FloorToInt(result.score));
                }
                else if (_petInfo.Passive == 39)
                {
                    float hp = GameDefine.dicPassiveInfo[((byte)(_petInfo.Passive))].fLevelValue[_petlvl - 1];
                    playerController.health += hp;
                    _gameUI.SetHp(playerController.health);
                    _gameUI.ShowSkillEffect(string.Format("+ {0} HP(PetSkill)", (int)hp));
                }
            }

            // Every perfect-tier hit, critical or not, shakes the camera, gives 3 coins plus
            // figure passive 12's coins and figure passive 13's score, and adds one fever point
            // outside boss fights.
            ActiveShake();

            if (figureInfo.byPassiveA == 13)
            {
                float score = GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1];
                result.score += score;
                _gameUI.ShowSkillEffect(string.Format("+ {0} SCORE", (int)score));
            }

            GameDefine.nGetGameCoin += 3;
            _gameUI.DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));

            if (figureInfo.byPassiveA == 12)
            {
                float _value = GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1];
                GameDefine.nGetGameCoin += _value;
                _gameUI.DrawGainGold(Mathf.FloorToInt(GameDefine.nGetGameCoin));
                _gameUI.ShowSkillEffect(string.Format("+ {0} COIN", (int)_value));
            }

            if (!GameDefine.bBoss)
                _gameUI.SetFeverCount(1);
        }
        else if (_attack_Time < ATTACK_TIME_EXCELLENT + evalRange)
        {
            evaluation = EVALUATION.EXCELLENT;
            GameDefine.CalcStageMissionCondition(MISSION.MISSION_Smash);
        }
        else if (_attack_Time < ATTACK_TIME_GREAT + evalRange)
        {
            evaluation = EVALUATION.GREAT;
            GameDefine.CalcStageMissionCondition(MISSION.MISSION_Hit);
        }
        else if (_attack_Time < ATTACK_TIME_GOOD + evalRange)
        {
            evaluation = EVALUATION.GOOD;
            GameDefine.CalcStageMissionCondition(MISSION.MISSION_Hit);
        }

        // bTestCritical replaces the timing grade with a random CRITICAL or PERFECT at roughly
        // even odds, even for hits outside every window; these forced grades get none of the
        // perfect-tier extras above.
        if (GameDefine.bTestCritical == true)
        {
            float _random = Random.Range(0.0f, eval_rate_good);
            if (_random > 50.0f)
            {
                evaluation = EVALUATION.CRITICAL;
            }
            else
            {
                evaluation = EVALUATION.PERFECT;
            }
        }

        // Anything still ungraded (NONE, outside every window) counts as GOOD, so every call adds
        // to eval_count and score.
        if (evaluation != EVALUATION.CRITICAL
            && evaluation != EVALUATION.PERFECT
            && evaluation != EVALUATION.GREAT
            && evaluation != EVALUATION.EXCELLENT
            && evaluation != EVALUATION.GOOD)
        {
            evaluation = EVALUATION.GOOD;
        }

        result.eval_count[(int)evaluation]++;
        // Base points by evaluation index; each hit adds base * 1.01 * eval_plus_point, e.g. base
        // 400 with eval_plus_point 1 adds 404.
        float[] _score = {
            eval_rate_good, eval_rate_great,
            eval_rate_excellent, eval_rate_perfect, eval_rate_perfect, 0
        };

        result.score += (_score[(int)evaluation] + (_score[(int)evaluation] * 0.01f)) * eval_plus_point;

        // Note levels above 2 add (level - 1) * 20 per hit, e.g. level 4 adds 60.
        if (nNoteLevel > 2)
        {
            result.score += ((nNoteLevel - 1) * 20);
        }
        // During show time, figure passive 2 adds its flat level value per hit.
        if (GameDefine.bShowTime && figureInfo.byPassiveA == 2)
        {
            float score = GameDefine.dicPassiveInfo[figureInfo.byPassiveA].fLevelValue[figureInfo.byLevel - 1];
            result.score += score;
            _gameUI.ShowSkillEffect(string.Format(" + {0} SCORE", score));
        }

        // From a combo of 10, each hit adds half the combo: combo 30 adds 15.
        if (GameDefine.nComboCount >= 10)
        {
            result.score += GameDefine.nComboCount * 0.50f;
        }
        _gameUI.DrawGainScore(Mathf.FloorToInt(result.score));
    }

    /// <summary>
    /// Scores an enemy defeated by a skill, always as PERFECT and ignoring time. Normal kills are
    /// counted and scored with the jumsuPercent bonus (base 400 * 1.01 = 404 at eval_plus_point 1),
    /// plus combo * 0.10 from combo 10 (combo 30 adds 3); box kills add only 1000 * eval_plus_point
    /// to objDestroyScore, without counting or redrawing the score.
    /// </summary>
    public void AddSkillDefeatNum(float time, bool bBox = false)
    {
        evaluation = EVALUATION.PERFECT;
        if (bBox == false)
        {
            result.eval_count[(int)evaluation]++;
            float[] _score = { eval_rate_good, eval_rate_great, eval_rate_excellent, eval_rate_perfect, 0 };
            result.score += (_score[(int)evaluation] + (_score[(int)evaluation] * (playerController.jumsuPercent * 0.01f))) * eval_plus_point;
            if (GameDefine.nComboCount >= 10)
            {
                result.score += GameDefine.nComboCount * ATTACK_TIME_PERFECT;
            }
            _gameUI.DrawGainScore(Mathf.FloorToInt(result.score));
        }
        else
        {
            result.objDestroyScore += 1000f * eval_plus_point;
        }
    }

    /// <summary>
    /// Toggles pause by whether BGM plays. Resuming restarts music, restores time scale only in
    /// Play and resumes a paused Everyplay recording; pausing stops any shake, puts the camera back
    /// at its resting position, pauses music and freezes time in Play or after a boss kill.
    /// </summary>
    public void GamePause()
    {
        if (_bgmmanager.IsPlayBGM == false)
        {
            _bgmmanager.PlayBackGroundMusic();
            if (GameState == eGameState.Play)
            {
                SetTimeScale(1);
            }
            if (Everyplay.IsPaused())
            {
                Everyplay.ResumeRecording();
            }
        }
        else
        {
            shake = false;
            this.transform.position = tempPos;
            _bgmmanager.SetPauseBGM();

            if (GameState == eGameState.Play || GameDefine.bBossDie == true)
            {
                SetTimeScale(0);
            }
        }
    }

    public void GameStart()
    {
        GameState = eGameState.Play;
        _gameUI._counter._onFinish -= GameStart;
    }

    public void ActiveShake()
    {
        shake = true;
        StartCoroutine(ShakeCamera());
    }

    /// <summary>
    /// Moves the camera 0.025 back on z from its current spot each frame until 0.15 s of scaled
    /// time pass, so the offset grows (about 10 frames, roughly 0.25, at 60 fps), then snaps back
    /// to tempPos. Overlapping shakes share the flag: one finishing clears it and ends the others
    /// at their next frame.
    /// </summary>
    IEnumerator ShakeCamera()
    {
        float count = 0.0f;
        Vector3 pos = Vector3.zero;
        while (count <= 0.15f)
        {
            // This exit leaves the camera where it is; GamePause restores the position itself.
            if (shake == false)
            {
                yield break;
            }
            count += 1 * Time.deltaTime;
            pos.x = transform.position.x;
            pos.y = transform.position.y;
            pos.z = transform.position.z - 0.025f;
            this.transform.position = pos;
            yield return 0;
        }
        this.transform.position = tempPos;
        shake = false;
    }

    /// <summary>
    /// Reads GameDefine.bShowTime: when set, shows the fever object, plays the fever effect, saves
    /// the light intensity and dims the light to 0.01; when cleared, only hides the object, and
    /// Update fades the light back.
    /// </summary>
    public void SetShowTime()
    {
        if (GameDefine.bShowTime == true)
        {
            if (FeverTimeObject != null)
            {
                FeverTimeObject.SetActive(true);
            }

            playerController._attackCollider.effect.playFeverEffect(this.transform.position);

            _LightIntensity = DirectLight.GetComponent<Light>().intensity;
            DirectLight.GetComponent<Light>().intensity = 0.01f;
        }
        else
        {
            if (FeverTimeObject != null)
            {
                FeverTimeObject.SetActive(false);
            }
        }
    }

    public void BeatSoundPlay()
    {
        // The hit sound plays only during Play.
        if (GameState == eGameState.Play)
        {
            _BeatSound.Play();
        }
    }

    public bool isAllCombo()
    {
        // True once the max combo reaches the stage's all-combo count.
        if (GameDefine.nMaxComboCount >= _StageAllComboCount)
        {
            return true;
        }
        return false;
    }

    public bool isAllPerfect()
    {
        // CRITICAL and PERFECT hits together are measured against that same all-combo count.
        int dataCount = result.eval_count[(int)EVALUATION.CRITICAL] + result.eval_count[(int)EVALUATION.PERFECT];
        if (dataCount >= _StageAllComboCount)
        {
            return true;
        }
        return false;
    }
}
