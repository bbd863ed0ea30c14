/*
 * Loading screen that moves between scenes. Show activates it, sets the boss flag from the stage
 * index on first use and starts Loading. Loading waits one second, loads the NonStop scene or the
 * current stage scene asynchronously, waits for it to finish and hides itself. GoLobby is the way
 * back: it shows the screen and loads the waiting room after three seconds.
 */
using UnityEngine;
using System.Collections;

public class UILoading : UIBase
{
    public UIProgressBar _LoadingBar;

    int _LoadingSceneID;

    bool _bLoading;

    AsyncOperation async;

    //[!] 게임 씬 로드
    public override void Show()
    {       
        // Stops any running load first, so repeated Show calls never run two loads at once.
        StopAllCoroutines();

        NGUITools.SetActive(gameObject, true);

        if (_bInitialized == false)
            Initialize();

        StartCoroutine("Loading");
    }

    public override void Hide()
    {
        _bLoading = false;
        NGUITools.SetActive(this.gameObject, false);
    }

    public override void Initialize()
    {
        _bInitialized = true;
        _LoadingSceneID = (int)GameDefine.nCurStageNumber + 3;

        // Stage indices 6, 13 and 20 are boss stages; every other index clears the flag.
        if((int)GameDefine.nCurStageNumber == 6
            || (int)GameDefine.nCurStageNumber == 13
            || (int)GameDefine.nCurStageNumber == 20)
        {
            GameDefine.bBoss = true;
        }
        else
        {
            GameDefine.bBoss = false;
        }
    }

    public IEnumerator Loading()
    {
        AsyncOperation pAsync = null;

        System.GC.Collect();

        yield return new WaitForSeconds(1.0f);

        if (GameDefine.bISNonStopMode)
        {
            pAsync = Application.LoadLevelAsync("NonStop");
            NetworkManager.Instance.googleAnalytics.LogEvent("Stage", "Start", "NonStop", 1);
        }
        else
        {
            // Stage scenes are named from 1, so stage index 0 loads "Stage1".
            pAsync = Application.LoadLevelAsync("Stage" + ((int)GameDefine.nCurStageNumber + 1).ToString());
            NetworkManager.Instance.googleAnalytics.LogEvent("Stage", "Start", "Stage" + ((int)GameDefine.nCurStageNumber + 1).ToString(), 1);
        }

        while (!pAsync.isDone)
        {           
            yield return null;
        }

        Hide();
    }

    //[!] 대기실로 나가기
    public void GoLobby()
    {
        NGUITools.SetActive(this.gameObject, true);
        System.GC.Collect();
        StartCoroutine(WaitRoomGo());
    }

    IEnumerator WaitRoomGo()
    {
        // Achievements are sent only on Android when the GPGS manager exists, before the fixed
        // three-second wait.
        if(UnityEngine.Application.platform == RuntimePlatform.Android
            && GPGSManager.Instance != null)
        {
            GPGSManager.Instance.SendAchievement();
        }

        yield return new WaitForSeconds(3.0f);

        Application.LoadLevel("WaitingRoom");
    }
}
