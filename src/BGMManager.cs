using UnityEngine;

public class BGMManager : MonoBehaviour
{
    #region PRIVATE_VARIABLES
    /* BGM AudioSource */
    private AudioSource _bgmSource;

    /* Effect AudioSource */
    private AudioSource _effectSource;

    /* BGM Play Flag */
    private bool _bIsPlayBGM;

    /* BGM 끝나는 시간 */
    private float _bgmPlayTime;

    /* BGM 교체 될때까지 시간 */
    private float _bgmChangeTime;

    /* 논스톱 모드 */
    private bool _bIsNonStop;
    #endregion

    #region PUBLIC_VARIABLES
    public NonStopMain _NonstopMain;

    public AudioClip[] _NonStopBgm;
    #endregion

    #region PROERTY_METHODS
    /* BGM Get/Set */
    public bool IsPlayBGM { get { return _bIsPlayBGM; } }
    #endregion

    #region MONOBEHAVIOUR_METHODS
    private void Awake()
    {
        _bgmSource = GetComponent<AudioSource>();

        string strbgm = string.Empty;
        _bIsNonStop = false;

        // 쇼타임 전용
        if (Application.loadedLevelName.Equals("ShowTime"))
        {
            strbgm = "SHOWTIME";
        }

        // 논스톱모드
        else if( GameDefine.bISNonStopMode )
        {
            _bIsNonStop = true;
                
            // Non-stop mode sets no clip here; tracks are switched later in Update using this
            // component.
            if( _NonstopMain == null )
            {
                _NonstopMain	= gameObject.GetComponent<NonStopMain>();
            }
        }
        else
        {
            //1~20스테이지는 데이터 21스테이지부터는 리소스에
            strbgm = GameDefine.dicStageInfoData[(int)GameDefine.nCurStageNumber].StageBGM;
        }

        if( !_bIsNonStop )
        {
            AudioClip curBgm = null;

            // 쇼타임이 아닌 21스테이지 이상은 리소스에서 로드
            if (!Application.loadedLevelName.Equals("ShowTime") && (int)GameDefine.nCurStageNumber >= 21)
            {
                curBgm = Resources.Load("Sound/Music/" + strbgm) as AudioClip;
            }
            else
            {
                curBgm = GameDefine.SoundAsset.Load(strbgm, typeof(AudioClip)) as AudioClip;
            }

             SetAudioClip(curBgm);
        }
    }
    #endregion

    #region PUBLIC_METHODS
    /* BGM 플레이 시간 */
    public void SetBGMPlayTime(float fTime)
    {
        _bgmPlayTime = fTime;
    }

    /* BGM 길이 */
    public float GetBGMLength()
    {
        return _bgmSource.clip.length;
    }

    /* BGM Clip 셋팅 */
    public void SetAudioClip(AudioClip bgm)
    {
        _bgmSource.clip = bgm;

        // Every clip set through here is played at a fixed volume of 0.8.
        _bgmSource.volume = 0.8f;
    }

    /* Play BackGround Music */
    public void PlayBackGroundMusic()
    {
        _bIsPlayBGM = true;
        _bgmSource.Play();
    }

    /* pause BackGround Music */
    public void SetPauseBGM()
    {
        _bIsPlayBGM = false;
        _bgmSource.Pause();
    }

    // 현재 플레이되는 음악에 시간을 반환합니다.
    public float GetCurMusicTime()
    {
        // 논스톱 모드가 아닐때
        if (!_bIsNonStop)
        {
            return _bgmSource.time;
        }
        // 논스톱 모드일때는 플레이 시간을 논스톱 체크 시간을 추가하여 합해 서 보내준다.
        else
        {
            // In non-stop mode the clip restarts at zero on each switch, so the elapsed time of
            // earlier tracks is added to give one continuous timeline.
            return _bgmChangeTime + _bgmSource.time;
        }
    }

    // BGM 스피드 조절용
    public void SetBGMPitch(float fvalue)
    {
        _bgmSource.pitch = fvalue;
    }

    private void Update()
    {
        // 음악이 재생되고 있지 않을때 리턴
        if (!_bIsPlayBGM)
        {
            return;
        }

        // Counts down only after SetBGMPlayTime gives a positive time; at zero or below no
        // switching happens.
        if (_bgmPlayTime > 0f)
        {
            _bgmPlayTime -= Time.deltaTime;

            // 시간이 지나면 다음 음악으로 교체 해준다.
            if (_bgmPlayTime <= 0f)
            {
                // 음악을 변경하고 나서 다시 현재 재생 시간을 보내준다.
                _bgmChangeTime = GetCurMusicTime();

                // 현재 재생할 음악의 섹에시간을 받아오다.
                _bgmPlayTime = _NonstopMain._NextPlayTime;
                _bgmSource.clip = GameDefine.SoundAsset.Load(_NonstopMain._NextBGM, typeof(AudioClip)) as AudioClip;
                _bgmSource.Play();

                _NonstopMain.BGMChange();
            }
        }
    }
    #endregion
}
