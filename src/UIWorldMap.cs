/*
 * Shows the stage-select map. Each Show instantiates or reactivates a background copy, and because
 * Hide clears _bInitialized, Initialize reruns every time the map opens. Initialize collects the
 * stage objects, builds the lobby character as a marker at the last played stage and springs the
 * panel toward that stage. _3DChar slot 0 holds the instantiated marker, which Hide destroys,
 * while slots 1 to 3 are only toggled.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIWorldMap : ttUIBase.UIBase {

    List<GameObject> _StageList;
    public GameObject _StagePopup;
    public GameObject _PlayerMark;

    public UI2DSprite WorldmapBG;

    int _CurStageID;

	public GameObject[] _3DChar;

    UI2DSprite BG;

    public override void Show()
    {
        if(BG == null) {
            BG = Instantiate(WorldmapBG) as UI2DSprite;
        } else {
            BG.gameObject.SetActive(true);
        }
        NGUITools.SetActive(gameObject, true);

        if(_bInitialized == false)
            Initialize();
        SetStage();
        NetworkManager.Instance.googleAnalytics.LogScreen("WorldMap");
    }

    public override void Hide()
    {
        BG.gameObject.SetActive(false);
        DestroyObject(_3DChar[0]);
        _3DChar[0] = null;
        _bInitialized = false;
        NGUITools.SetActive(gameObject, false);
    }
    
    public override void Initialize()
    {
        _bInitialized = true;
        // Stage objects are named from Stage1, so list index i holds "Stage(i+1)" and
        // PlayerLastPlayStage indexes it directly: 0 points at Stage1.
        _StageList = new List<GameObject>();
        
        int max =  GameDefine.StageMexCount;
        for(int i = 0; i < max;++i)
        {
            GameObject obj = GameObject.Find("WorldMap/Stage" + (i + 1).ToString());
            _StageList.Add(obj);
        }

        _CurStageID = GameDefine._playerInfo.PlayerLastPlayStage;


		// Reads the character ID that UIWaitingRoom saves and builds the same zero-padded prefab
		// path.
		int charID = ObscuredPrefs.GetInt("LobbyCharacterID");
		string CharPrefabPath = string.Format("Prefabs/Characters/Character_{0}", charID.ToString("00"));

		_3DChar[0] = Instantiate(Resources.Load(CharPrefabPath) as GameObject, Vector3.zero, Quaternion.identity) as GameObject;
		_3DChar[0].transform.parent = _PlayerMark.transform;
		_3DChar[0].transform.localPosition = new Vector3(0.0f, 0.0f, -30.0f);
		_3DChar[0].transform.localScale = Vector3.one * 200.0f;
		_3DChar[0].transform.eulerAngles = new Vector3(0, 120.0f, 0);
        NGUITools.SetLayer(_3DChar[0], LayerMask.NameToLayer("GameUI"));

        _PlayerMark.transform.position = _StageList[_CurStageID].transform.position;

		Show3DChar();
	
        // 맵이 보이는 첫 위치 맞추기
        transform.localPosition = Vector3.zero;
        GetComponent<UIPanel>().clipOffset = Vector2.zero;
        // Offset that brings the stage to the panel centre, with x clamped to ±640 and y and z
        // zeroed. A stage at x 900 gives -900, which is clamped to -640.
        Vector3 _targetPos = transform.localPosition - _StageList[_CurStageID].transform.localPosition;

        if(_targetPos.x > 0) {
            if(_targetPos.x > 640f) {
                _targetPos.x = 640f;
            }
        } else if(_targetPos.x < 0) {
            if(-640f > _targetPos.x) {
                _targetPos.x = -640f;
            }
        }
        _targetPos.y = 0.0f;
		_targetPos.z = 0.0f;
		
		SpringPanel.Begin(gameObject, _targetPos, 10f);
        
    }
    
    void SetStage()
    {
        for(int i = 0; i < GameDefine.StageMexCount; ++i)
        {
            _StageList[i].GetComponent<UIStageItem>().StageSetting();
        }
    }

    public void OnClickStagePopup(int nStageID)
    {
		// Hides all four 3D figures before opening the popup, then passes the stage ID to it by
		// SendMessage.
		for(int i = 0; i < 4; ++i)
		{
			_3DChar[i].SetActive(false);
		}

        SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.Push);
        _StagePopup.SetActive(true);
        _StagePopup.SendMessage("SetStageInfo", nStageID);
    }

	public void Show3DChar()
	{
		// At stage IDs 6, 13 and 20 one of figures 1 to 3 is hidden; elsewhere all four show. Slot
		// 0 plays a legacy clip, while the others set an Animator flag.
		if(_CurStageID == 6)
		{
			_3DChar[0].SetActive(true);
			_3DChar[1].SetActive(false);
			_3DChar[2].SetActive(true);
			_3DChar[3].SetActive(true);
		}
		else if(_CurStageID == 13)
		{
			_3DChar[0].SetActive(true);
			_3DChar[1].SetActive(true);
			_3DChar[2].SetActive(false);
			_3DChar[3].SetActive(true);
		}
		else if(_CurStageID == 20)
		{
			_3DChar[0].SetActive(true);
			_3DChar[1].SetActive(true);
			_3DChar[2].SetActive(true);
			_3DChar[3].SetActive(false);
		}
		else
		{
			_3DChar[0].SetActive(true);
			_3DChar[1].SetActive(true);
			_3DChar[2].SetActive(true);
			_3DChar[3].SetActive(true);
		}

		_3DChar[0].animation.Play ("Run_legacy");
		_3DChar[1].GetComponent<Animator>().SetBool ("Idle0", true);
		_3DChar[2].GetComponent<Animator>().SetBool ("Idle0", true);
		_3DChar[3].GetComponent<Animator>().SetBool ("Idle0", true);
	}

	public void Hide3DChar()
	{
		_3DChar[0].SetActive(false);
		_3DChar[1].SetActive(false);
		_3DChar[2].SetActive(false);
		_3DChar[3].SetActive(false);
	}
}
