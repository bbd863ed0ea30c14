/*
 * Runs an endless mode that chains several charts into one continuous note stream. Awake picks a
 * random normal chart, a hard one and two extreme ones from GameDefine. It loads all four into the
 * same per-prefab note lists, shifting each chart's times past the previous chart's last note, and
 * queues the later charts' music, bar length and duration. BGMChange advances the current bar
 * length, note name and stage level, dequeuing the following chart's data. Spawning, pooling, item
 * creation and the finish check use the same per-list cursor scheme as MainManager, but here the
 * pool is always built in Start.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Collections.Generic;
public class NonStopMain : MonoBehaviour {
	public GameObject[] _pfCharacter;
	/// <summary>
	/// Letter prefabs for CreateAlphabet; the pooled path looks them up by name against
	/// _pfCharacter.
	/// </summary>
	public GameObject[] _pAlphabet;
	/// <summary>
	/// Object switched on for the first seconds of play by the saveCollider coroutine.
	/// </summary>
	public GameObject _saveCollider;
	private BGMManager	_bgmManager;
	
	private GameObject		_Event_CoinBox;
	private GameObject		_Event_Thief;
	private GameObject		_ChangeObject;
	private GameObject PoolEnemy;

	public List<NoteInfo>[] _noteInfoList;
	
	private int[] _nCurEnmeyIndex;
	private int[] _maxEnemyIndex;
	private int _maxCount;
	private int _curCount;
	private float _lastTime;
	private int _MusicLevel;
	private float _HardBPS;
	private float _EXHardBPS;
	/// <summary>
	/// Bar length of the chart now playing, used as the spawn lead time.
	/// </summary>
	public float _fBPS; 
	public float _fBPM = 120f;
	/// <summary>
	/// _NextBGM, _NextNoteName, _NextBPS and _NextPlayTime describe the chart after the current
	/// one.
	/// </summary>
	public string _NextBGM  = string.Empty;
	private string _CurBGM = string.Empty;
	private string _NextNoteName = string.Empty;
	public string _CurNoteName = string.Empty;
	private float _NextBPS;
	public float _NextPlayTime;
	/// <summary>
	/// Music start time handed to BGMManager in Start: the end of the normal chart.
	/// </summary>
	private float _CurPlayTime;
	public List<UnityEngine.GameObject>[]  pooledObjects;
	
	/// <summary>
	/// Charts after the next one, in play order; BGMChange consumes them from the front.
	/// </summary>
	private List<NextStage> NextStageData = new List<NextStage>();
	
	public float GetLastTime() { return _lastTime; }
	void Awake ()
	{
		_noteInfoList = new List<NoteInfo>[_pfCharacter.Length];
		_nCurEnmeyIndex = new int[_pfCharacter.Length];
		_maxEnemyIndex = new int[_pfCharacter.Length];
		
		for (int i = 0; i < _noteInfoList.Length; i++)
		{
			_noteInfoList[i] = new List<NoteInfo>();
		}
		
		for ( int i = 0 ; i < _pfCharacter.Length ; i++ )
		{
			_nCurEnmeyIndex[i] = 0;
		}
		
	
		float LastTime = 0.0f;
		// Each Random.Range excludes its upper bound, and each chart list must hold at least one
		// entry.
		int RandomIndex = UnityEngine.Random.Range(0,GameDefine.NonstopNonmalList.Count);

		_CurBGM = GameDefine.NonstopNonmalList[RandomIndex].strBGMName;
		_CurNoteName = GameDefine.NonstopNonmalList[RandomIndex].strNoteName;
		
		TextAsset asset = GameDefine.NonstopNoteAsset.Load( GameDefine.NonstopNonmalList[RandomIndex].strNoteName, typeof(TextAsset)) as TextAsset;
		// Loads must run in play order, because each call shifts its notes by the _lastTime left
		// by the previous one.
		_fBPS = LoadNoteData(asset);
		
		// _lastTime now marks the end of the normal chart, where the hard chart's notes begin.
		_CurPlayTime = _lastTime;
		LastTime = _lastTime;
		RandomIndex = UnityEngine.Random.Range(0,GameDefine.NonstopHardList.Count);

		
		
		_NextBGM = GameDefine.NonstopHardList[RandomIndex].strBGMName;
		_NextNoteName = GameDefine.NonstopHardList[RandomIndex].strNoteName;
		
		asset = GameDefine.NonstopNoteAsset.Load(GameDefine.NonstopHardList[RandomIndex].strNoteName, typeof(TextAsset)) as TextAsset;
		_NextBPS = LoadNoteData(asset);
		// A chart's duration is how far _lastTime grew during its load: if the normal chart ends
		// at 60 s and the hard chart's last note is at 50 s, _lastTime becomes 110 and
		// _NextPlayTime 50.
		_NextPlayTime = _lastTime - LastTime;
		LastTime = _lastTime;
		
		NextStage NextStageInfo;
		NextStageInfo = new NextStage();
		
		RandomIndex = UnityEngine.Random.Range(0,GameDefine.NonstopExHardList.Count);
		NextStageInfo.NextBGM = GameDefine.NonstopExHardList[RandomIndex].strBGMName;
		NextStageInfo.NextNoteName = GameDefine.NonstopExHardList[RandomIndex].strNoteName;
		asset = GameDefine.NonstopNoteAsset.Load(GameDefine.NonstopExHardList[RandomIndex].strNoteName, typeof(TextAsset)) as TextAsset;
		NextStageInfo.NextBPS = LoadNoteData(asset);
		NextStageInfo.NextLastTime = _lastTime - LastTime;
		LastTime = _lastTime;
		NextStageData.Add(NextStageInfo);

		NextStage NextStageInfo2;
		NextStageInfo2 = new NextStage();
		RandomIndex = UnityEngine.Random.Range(0,GameDefine.NonstopExHardList.Count);
		NextStageInfo2.NextBGM = GameDefine.NonstopExHardList[RandomIndex].strBGMName;
		NextStageInfo2.NextNoteName = GameDefine.NonstopExHardList[RandomIndex].strNoteName;
		asset = GameDefine.NonstopNoteAsset.Load(GameDefine.NonstopExHardList[RandomIndex].strNoteName, typeof(TextAsset)) as TextAsset;
		NextStageInfo2.NextBPS = LoadNoteData(asset);
		NextStageInfo2.NextLastTime = _lastTime - LastTime;
		LastTime = _lastTime;
		NextStageData.Add(NextStageInfo2);

		// The stage level starts at normal and rises in BGMChange at each handover.
		GameDefine.nCurStageLevel = StageLevel.LEVEL_NORMAL;
		// Note level 1, as for a normal chart: GameManager reads it once at the start.
		_MusicLevel = 1;

	}
	
	void Start () {
		_bgmManager = GetComponent<BGMManager>();
		_bgmManager.SetAudioClip( GameDefine.SoundAsset.Load(_CurBGM, typeof(AudioClip)) as AudioClip );
		_bgmManager.SetBGMPlayTime(_CurPlayTime);
		for ( int i = 0 ; i < _pfCharacter.Length ; i++ )
		{
			_nCurEnmeyIndex[i] = 0;
		}
		PoolEnemy = new GameObject("Enemys");
		// The pool is built here whatever bTestPool holds, after Awake has filled _maxEnemyIndex.
		CreateEnemyPool();

		_Event_CoinBox = Resources.Load("Prefabs/Characters/CoinBox") as GameObject;
		_Event_Thief = Resources.Load("Prefabs/Characters/Thief") as GameObject;

		// Starts saveCollider by name with a 5-second duration.
		StartCoroutine( "saveCollider" , 5f );
	}
	
	/// <summary>
	/// Parses one chart into the shared lists and returns its bar length, 4 / (BPM / 60); _fBPM is
	/// overwritten, so after Awake it holds the last loaded chart's BPM.
	/// </summary>
	private float LoadNoteData(TextAsset Notedata)
	{
		NoteInfo nInfo;
		
		StringReader reader = new StringReader(Notedata.text);
		
		string szInfo = reader.ReadLine (); // 설명은 무시합니다.
		_fBPM = Convert.ToSingle (reader.ReadLine ());
		
		int nTempMs = Convert.ToInt32(reader.ReadLine ());//Mercyful 000.mp3(현재는 사용 안함)
		
		string szLine = string.Empty;
		int nFloor = 0;
		int nType = 0;
		float fSec = 0.0f;
		
		// Offset for this chart: the end time of everything loaded before it.
		float TempTime = _lastTime;
		
		while ( (szLine = reader.ReadLine ()) != null )
		{
			string[] spArray = szLine.Split (',');
			
			nFloor = Convert.ToInt32 (spArray [0]);
			nType = Convert.ToInt32 (spArray [1]);
			
			fSec = Convert.ToSingle (spArray [3]);
			
			nInfo = new NoteInfo ();
			nInfo._nFloor = nFloor;
			nInfo._nType = nType;
			nInfo._fSec = TempTime + fSec;
			
			// Duplicates are checked on shifted times against all charts already in the list, and
			// _lastTime moves only when a note is kept, so a dropped final line does not extend
			// the chart.
			if ( ! _noteInfoList[nType-1].Exists( (NoteInfo i) => nInfo._nFloor == i._nFloor && nInfo._fSec == i._fSec ) )
			{
				_lastTime = nInfo._fSec;
				_noteInfoList[nType-1].Add (nInfo);
			}
		}
		
		// All charts share the same lists, so the maximum is the lists' total; "brick" notes never
		// count toward finishing.
		_maxCount = 0;
		for( int i = 0 ; i < _pfCharacter.Length ; i++ )
		{
			// Recomputed on each load, so after Awake the counts cover all four charts.
			_maxEnemyIndex[i] = _noteInfoList[i].Count;
			
			if( _pfCharacter[i] != null && _pfCharacter[i].name.Equals("brick") == false ) _maxCount += _noteInfoList[i].Count;
		}

		reader.Close ();
		
		return (4f / (_fBPM / 60f));
	}
	
	public bool IsFinishGame()
	{
		// Finished once the music is one current bar past the final note of all charts, or its
		// time reads 0, and the spawn count has reached _maxCount.
		if( _bgmManager.GetCurMusicTime() >= _lastTime + _fBPS || _bgmManager.GetCurMusicTime() == 0 )
		{
			return _curCount >= _maxCount;
		}
		return false;
	}
	
	public int GetNoteLevel()
	{
		return _MusicLevel;
	}


	/// <summary>
	/// Hands over to the next chart: bar length and note name take the queued values, and the stage
	/// level rises by one until it reaches extreme.
	/// </summary>
	public void BGMChange()
	{
		SFXController.Instance.PlayInteractionSound (SFXController.eSoundType.YES_YES_YO);
		// _CurPlayTime takes _lastTime, the end of every chart loaded so far.
		_CurPlayTime = _lastTime;
		_fBPS = _NextBPS;
		_CurNoteName = _NextNoteName;
		if (GameDefine.nCurStageLevel != StageLevel.LEVEL_EXTREAM)
			GameDefine.nCurStageLevel++;

		// With nothing queued, the music play time is reset to 0 and the next-chart fields keep
		// their values.
		if( NextStageData.Count == 0 ) 
		{
			_bgmManager.SetBGMPlayTime(0f);
			return;
		}

		// Otherwise the front queue entry becomes the next chart.
		_NextBGM = NextStageData[0].NextBGM;
		_NextBPS = NextStageData[0].NextBPS;
		_NextPlayTime = NextStageData[0].NextLastTime;
		_NextNoteName = NextStageData[0].NextNoteName;
		NextStageData.RemoveAt(0);

	}
	void FixedUpdate()
	{
		// Paused states freeze spawning, and the cursors hold their place.
		if(  GameDefine.bPlayerDie || GameDefine.bStopScroll || GameDefine.bBossDie ) return;
		
		if( _bgmManager.IsPlayBGM )
		{
			for( int i = 0 ; i < _pfCharacter.Length ; i++ )
			{
				if( _maxEnemyIndex[i] > 0 && _nCurEnmeyIndex[i] < _maxEnemyIndex[i] )
				{
					GameObject Character = null;
					// List i holds type i+1, so this is _pfCharacter[i].
					Character = _pfCharacter[_noteInfoList[i][_nCurEnmeyIndex[i]]._nType -1];
					
					int nFloor = _noteInfoList[i][_nCurEnmeyIndex[i]]._nFloor;
					
					EnemyGroupControl cEnemy = Character.GetComponent<EnemyGroupControl>();
					// Plain enemies and bombs may be replaced by the show-time event objects or by
					// a pending _ChangeObject.
					if( Character.CompareTag("Enemy") && cEnemy._LongNote == EnemyGroupControl.LongnoteType.NONE ||
					   Character.CompareTag("Bomb") )
					{
						if( GameDefine.bShowTime )
						{
							if( nFloor > 3 ) Character = _Event_CoinBox;
							else Character = _Event_Thief;
						}
						
						if( _ChangeObject != null ) Character = _ChangeObject;
					}
					
					// Spawn one bar of the current chart early, 0.25 s more for 2jin_slow; with a
					// 150 BPM chart current (1.6 s bar), a note at 100 s spawns from 98.4 s.
					if( _bgmManager.GetCurMusicTime() + _fBPS >= _noteInfoList[i][_nCurEnmeyIndex[i]]._fSec
					   || ( Character.name.Equals("2jin_slow") && _bgmManager.GetCurMusicTime() > _noteInfoList[i][_nCurEnmeyIndex[i]]._fSec - (_fBPS+0.25f)) )
					{
						if( _ChangeObject != null && Character == _ChangeObject  ) _ChangeObject = null;
						
						
						if( (bool)GameDefine.bTestPool )
						{
							GameObject EnemyPool = ShowPoolObject	(Character);
							if( EnemyPool != null )
							{
								EnemyGroupControl Enemy = EnemyPool.GetComponent<EnemyGroupControl>();
								// The cursor goes to SetData by ref; this loop never advances it.
								Enemy.SetData( _noteInfoList[i][_nCurEnmeyIndex[i]]._fSec, nFloor, ref _fBPS, ref _nCurEnmeyIndex[i],_bgmManager.GetCurMusicTime(),0.0f );
							}
						}
						else
						{
							GameObject Control = UnityEngine.Object.Instantiate(Character) as GameObject;
							
							Control.name = Control.name.Replace("(Clone)",string.Empty);
							
							EnemyGroupControl Enemy = Control.GetComponent<EnemyGroupControl>();
							Enemy.SetData( _noteInfoList[i][_nCurEnmeyIndex[i]]._fSec, nFloor, ref _fBPS, ref _nCurEnmeyIndex[i],_bgmManager.GetCurMusicTime(),0.0f );
						}
						
						
						// Compared with _maxCount in IsFinishGame.
						_curCount++;
					}
				}
			}
			
		}
	}

	public void CreateAlphabet()
	{
		GameObject Control = null;
		// Any letter in _pAlphabet may be chosen, each with equal chance.
		int index = UnityEngine.Random.Range(0,_pAlphabet.Length);
		int Type = 6;
		int CurIndex = 0;
		
		Control = _pAlphabet[index];
		
		
		// Letters appear a fixed 0.5 s ahead rather than a bar ahead, on floor 6 and with a local
		// cursor so the note cursors are untouched.
		float fCurTime = _bgmManager.GetCurMusicTime() + 0.5f;
		
		
		if( (bool)GameDefine.bTestPool )
		{
			GameObject EnemyPool = ShowPoolObject(Control);
			if( EnemyPool != null )
			{
				EnemyGroupControl Enemy = EnemyPool.GetComponent<EnemyGroupControl>();
				Enemy.SetData( fCurTime, Type, ref _fBPS,ref CurIndex,_bgmManager.GetCurMusicTime(),-2.0f );
			}
		}
		else
		{
			GameObject EnemyPool = UnityEngine.Object.Instantiate(Control) as GameObject;
			
			EnemyPool.name = EnemyPool.name.Replace("(Clone)",string.Empty);
			
			EnemyGroupControl Enemy = EnemyPool.GetComponent<EnemyGroupControl>();
			Enemy.SetData( fCurTime, Type, ref _fBPS, ref CurIndex , _bgmManager.GetCurMusicTime(), 0.0f );
		}

	}
	public void CreatObject( string ObjName )
	{
		GameObject Control = null;
		int Type = 6;
		int index = 0;
		
		// RandomItem first resolves to one of three item names.
		if( ObjName.Equals("RandomItem") )
		{
			int Item = UnityEngine.Random.Range(0,3);
			
			if( Item == 0 ) ObjName = "HealthPotion(100)";
			else if( Item == 1 ) ObjName = "obj_common_star_big";
			else if( Item == 2 ) ObjName = "obj_common_coin_5";
			
		}
		
		for( int i = 0 ; i < _pfCharacter.Length ; i++ )
		{
			if( _pfCharacter[i] != null && _pfCharacter[i].name == ObjName )
			{
				Control = _pfCharacter[i];
				break;
			}
		}
		
		if( Control == null ) return;
		
		
		// Items appear half a bar of the current chart ahead.
		float fCurTime = _bgmManager.GetCurMusicTime() + (_fBPS * 0.5f);
		
		
		if( (bool)GameDefine.bTestPool )
		{
			GameObject EnemyPool = ShowPoolObject(Control);
			if( EnemyPool != null )
			{
				EnemyGroupControl Enemy = EnemyPool.GetComponent<EnemyGroupControl>();
				Enemy.SetData( fCurTime, Type, ref _fBPS,ref index,_bgmManager.GetCurMusicTime(),-2.0f );
			}
		}
		else
		{
			GameObject EnemyPool = UnityEngine.Object.Instantiate(Control) as GameObject;
			
			EnemyPool.name = EnemyPool.name.Replace("(Clone)",string.Empty);
			
			EnemyGroupControl Enemy = EnemyPool.GetComponent<EnemyGroupControl>();
			Enemy.SetData( fCurTime, Type, ref _fBPS,ref index , _bgmManager.GetCurMusicTime(), 0.0f );
		}
		
	}
	
	/// <summary>
	/// The first name match wins; with no match, the previous replacement stays.
	/// </summary>
	public void SetChangeEnemy( string Objname )
	{
		for( int i = 0 ; i < _pfCharacter.Length ; i++ )
		{
			if( _pfCharacter[i] != null && _pfCharacter[i].name == Objname )
			{
				_ChangeObject = _pfCharacter[i];
				break;
			}
		}
	}
	
	/// <summary>
	/// Sizes each prefab's pool from its note count over all loaded charts: over 100 gives 10, over
	/// 50 gives 5, else 1, with 5 for Thief and CoinBox.
	/// </summary>
	private void CreateEnemyPool()
	{
		pooledObjects = new List<GameObject>[_pfCharacter.Length];
		for( int i = 0 ; i < _pfCharacter.Length ; i++ )
		{
			if( _pfCharacter[i] == null ) continue;
			
			pooledObjects[i] = new List<GameObject>();
			int BufferAmount = 1;
			
			if( _maxEnemyIndex[i] > 100 ) BufferAmount = 10;
			else if( _maxEnemyIndex[i] > 50 ) BufferAmount = 5;
			else BufferAmount = 1;
			
			if( _pfCharacter[i].name.Equals("Thief") || _pfCharacter[i].name.Equals("CoinBox") )
			{
				BufferAmount= 5;
			}
			
			for( int v = 0 ; v < BufferAmount ; v++ )
			{
				GameObject obj = Instantiate(_pfCharacter[i]) as GameObject;
				obj.transform.parent = PoolEnemy.transform;
				
				obj.name = _pfCharacter[i].name;
				
				PoolObject(i, obj);
			}
		}
	}
	
	/// <summary>
	/// Inactive means available to ShowPoolObject.
	/// </summary>
	public void PoolObject(int nindex,GameObject obj){  
		obj.SetActive(false);
		pooledObjects[nindex].Add(obj);
	}

	/// <summary>
	/// Returns the first inactive instance of the prefab named like PoolObj, or a new instance
	/// added to its pool; returns null if no prefab has that name.
	/// </summary>
	public GameObject ShowPoolObject(GameObject PoolObj)
	{
		for( int i = 0 ; i < _pfCharacter.Length ; i++ )
		{
			GameObject obj = _pfCharacter[i];
			if (obj != null)
			{
				if( obj.name == PoolObj.name )
				{
					for(int j = 0; j < pooledObjects[i].Count; j++)
					{
						if(!pooledObjects[i][j].activeInHierarchy)
						{
							obj = pooledObjects[i][j];
							obj.SetActive(true);
							return obj;
						}
					}
					GameObject obj2 = Instantiate(_pfCharacter[i]) as GameObject;
					obj2.transform.parent = PoolEnemy.transform;
					obj2.name = _pfCharacter[i].name;
					
					PoolObject(i, obj2);
					obj2.SetActive(true);
					return obj2;
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Keeps _saveCollider active for duration seconds, then switches it off.
	/// </summary>
	private IEnumerator saveCollider(float duration)
	{
		_saveCollider.SetActive(true);
		yield return  new WaitForSeconds(duration);
		_saveCollider.SetActive(false);
	}
}
