using UnityEngine;
using System.Collections;

/// <summary>
/// The "Intro" scene's start class, on one object with DBLoader and PlayerData. It loads the local
/// texts, the patch and the tables, then the player's saved data, logs in, and opens the lobby.
/// The object is kept across scene loads so that every entry to the lobby starts the lobby UI.
/// </summary>
public class Intro : MonoBehaviour
{
	public UILabel _LoadingLabel;		// 진행 상황
	public UISlider _LoadingBar;		// 다운로드 진행 바
	public UILabel _LoadingValue;		// 전체 진행률(%)
	public GameObject _ErrorPopup;		// 로딩 실패 팝업
	public UILabel _ErrorLabel;

	private DBLoader _dbLoader;
	private PlayerData _playerData;
	private float _fLoadValue = 0.0f;

	void Awake()
	{
		_dbLoader = GetComponent<DBLoader>();
		_playerData = GetComponent<PlayerData>();
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator Start()
	{
		_ErrorPopup.SetActive(false);

		// 텍스트 테이블은 로딩 중 팝업에도 쓰이므로 먼저 읽는다.
		yield return StartCoroutine(_dbLoader.InitLoacalString());
		SetLoadValue(5.0f);

		// 패치 파일과 테이블. 플레이어 데이터가 테이블을 읽으므로 그 전에 끝나야 한다.
		// 이벤트(스타터 패키지) 팝업 이미지도 이때 받는다. 기간은 EventPopup.xml 이 정한다.
		GameDefine.bPackageItemView = true;
		yield return StartCoroutine(_dbLoader.DBLoadStart());

		yield return StartCoroutine(_playerData.LoadPlayerData());
		SetLoadValue(5.0f);

		// 로그인 (신규 기기는 계정 생성)
		_LoadingLabel.text = "Login..";
		NetworkManager.Instance.Login();
		while (!GameDefine.bLogin)
		{
			if (_ErrorPopup.activeSelf)
				yield break;
			yield return null;
		}
		SetLoadValue(5.0f);

		Application.LoadLevel("WaitingRoom");
	}

	// 로비에 들어올 때마다 로비 UI를 시작한다. UI 루트는 씬이 바뀌어도 유지된다.
	void OnLevelWasLoaded(int level)
	{
		if (Application.loadedLevelName != "WaitingRoom" || UIManager.Instance == null)
			return;

		DontDestroyOnLoad(UIManager.Instance.transform.root.gameObject);
		UIManager.Instance.StartLobbyUI();
	}

	public void SetLoadValue(float fValue)
	{
		_fLoadValue += fValue;
		_LoadingValue.text = string.Format("{0}%", (int)_fLoadValue);
	}

	public void OpenErrorPopup(string strError)
	{
		_ErrorLabel.text = strError;
		_ErrorPopup.SetActive(true);
	}

	// 에러 팝업 확인 버튼
	public void OnClickErrorOK()
	{
		Application.Quit();
	}
}
