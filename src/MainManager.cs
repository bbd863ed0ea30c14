/*
 * Spawns the enemies, bombs and items of a rhythm stage in time with the music. Awake picks a
 * chart by scene and stage level and parses it into one note list per prefab. Start finds the
 * BGMManager and may pre-fill an object pool. FixedUpdate then walks each list with its own cursor
 * and creates each note's object one bar before its time. The note lists, cursors and bar length
 * _fBPS are shared by every spawning path, and _curCount compared with _maxCount drives
 * IsFinishGame. GameDefine.bTestPool decides whether objects come from the pool or from fresh
 * Instantiate calls.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Main manager.
/// 음악과 음악에같이 움직이는 몬스터를 관리하는 class
/// </summary>
public class MainManager : MonoBehaviour {
	
	/// <summary>
	/// Prefab per note type: a note of type n uses entry n-1, and the per-type arrays below are
	/// sized to match this one.
	/// </summary>
	public GameObject[] _pfCharacter;
	
	BGMManager	_bgmManager;

	/// <summary>
	/// One list per prefab, filled by LoadNoteData in file order; list i holds the notes of type
	/// i+1.
	/// </summary>
	public List<NoteInfo>[] _noteInfoList;
	
	/// <summary>
	/// Length of one bar of four beats in seconds, used as the spawn lead time; 120 BPM gives 2
	/// seconds.
	/// </summary>
	public float _fBPS;
	public float _fBPM = 120f;
	
	public string		_szMusicName;
	
	/// <summary>
	/// Per-list cursor to the next note to spawn; FixedUpdate hands it to SetData by ref and never
	/// increments it itself.
	/// </summary>
	private int[] _nCurEnmeyIndex;
	
	private GameObject		_Event_CoinBox;
	private GameObject		_Event_Thief;
	/// <summary>
	/// One-shot replacement prefab set by SetChangeEnemy and cleared once it has been spawned.
	/// </summary>
	private GameObject		_ChangeObject;
	/// <summary>
	/// _maxEnemyIndex holds each list's note count, _maxCount their total, and _curCount the number
	/// of spawns made so far.
	/// </summary>
	private int[]			_maxEnemyIndex;
	private int _maxCount;
	private int _curCount;
	/// <summary>
	/// Time in seconds of the last line read from the chart, whether or not that note was kept.
	/// </summary>
	private float _lastTime;
	private int _MusicLevel;

	private GameObject PoolEnemy;
	public List<GameObject>[]  pooledObjects;
    public int[] amountToBuffer;
    public int defaultBufferAmount = 1;
	
	public float GetLastTime() { return _lastTime; }

	void Awake ()
	{
		if ( Application.loadedLevelName.Equals( "ShowTime") )
		{
			// Random.Range with ints excludes the upper bound, so the pattern is 1 to 5.
			int Pattern = UnityEngine.Random.Range(1,6);
			_szMusicName = "showtime_" + Pattern.ToString();
			_MusicLevel = 1;
		}
		else
		{
			// Level 0 uses the normal chart, 1 the hard chart and any other value the extreme one;
			// _MusicLevel is the length of that difficulty's level string.
			if( GameDefine.nCurStageLevel == (ObscuredInt)0 )
			{
				_szMusicName = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteNomal;
				_MusicLevel = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteLevel_NM.Length;
			}
			else if( GameDefine.nCurStageLevel == (ObscuredInt)1 )
			{
				_szMusicName = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteHard;
				_MusicLevel = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteLevel_HD.Length;
			}
			else
			{
				_szMusicName = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteEXHard;
				_MusicLevel = GameDefine.dicStageInfoData[GameDefine.nCurStageNumber].NoteLevel_EX.Length;
			}
		}
	
		// These arrays must exist before LoadNoteData, which indexes them by note type.
		_noteInfoList = new List<NoteInfo>[_pfCharacter.Length];
		_nCurEnmeyIndex = new int[_pfCharacter.Length];
		_maxEnemyIndex = new int[_pfCharacter.Length];
	
		for (int i = 0; i < _noteInfoList.Length; i++)
		{
			_noteInfoList[i] = new List<NoteInfo>();
		}
		
		LoadNoteData(_szMusicName);
	}

	// Use this for initialization
	void Start()
	{
		int i = 0;
		
		_bgmManager = GetComponent<BGMManager>();
	
		for (i = 0; i < _pfCharacter.Length; i++)
		{
			_nCurEnmeyIndex[i] = 0;
		}

		// The pool is sized from _maxEnemyIndex, so it can only be built after Awake has loaded
		// the chart.
		if( GameDefine.bTestPool )
		{
			PoolEnemy = new GameObject("Enemys");
			CreateEnemyPool();
		}

		
		_Event_CoinBox = Resources.Load("Prefabs/Characters/CoinBox") as GameObject;
		_Event_Thief = Resources.Load("Prefabs/Characters/Thief") as GameObject;
		
		Resources.UnloadUnusedAssets();
	}

	void FixedUpdate()
	{
		// While the player or boss is dead or scrolling is stopped, nothing spawns and the cursors
		// keep their place.
		if(  GameDefine.bPlayerDie || GameDefine.bStopScroll || GameDefine.bBossDie ) return;

		if( _bgmManager.IsPlayBGM )
		{
			for( int i = 0 ; i < _pfCharacter.Length ; i++ )
			{
				if( _maxEnemyIndex[i] > 0 && _nCurEnmeyIndex[i] < _maxEnemyIndex[i] )
				{
					GameObject Character = null;
					// Lists are filled by type, so this prefab is always _pfCharacter[i].
					Character = _pfCharacter[_noteInfoList[i][_nCurEnmeyIndex[i]]._nType -1];
					
					int nFloor = _noteInfoList[i][_nCurEnmeyIndex[i]]._nFloor;

					EnemyGroupControl cEnemy = Character.GetComponent<EnemyGroupControl>();
					// Only plain enemies without a long note, and bombs, can be swapped: in show
					// time by floor (above 3 a coin box, otherwise a thief), and a pending
					// _ChangeObject overrides both.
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

					// Spawn one bar early, and 0.25 s earlier still for 2jin_slow: at 120 BPM (2 s
					// bar) a note at 10 s spawns from 8 s, or after 7.75 s for 2jin_slow.
					if( _bgmManager.GetCurMusicTime() + _fBPS >= _noteInfoList[i][_nCurEnmeyIndex[i]]._fSec
					   || ( Character.name.Equals("2jin_slow") && _bgmManager.GetCurMusicTime() > _noteInfoList[i][_nCurEnmeyIndex[i]]._fSec - (_fBPS+0.25f)) )
					{
						if( _ChangeObject != null && Character == _ChangeObject  ) _ChangeObject = null;


						if( (bool)GameDefine.bTestPool )
						{
							GameObject EnemyPool = ShowPoolObject(Character);
							if( EnemyPool != null )
							{
								EnemyGroupControl Enemy = EnemyPool.GetComponent<EnemyGroupControl>();
								Enemy.SetData( _noteInfoList[i][_nCurEnmeyIndex[i]]._fSec, nFloor, ref _fBPS, ref _nCurEnmeyIndex[i],_bgmManager.GetCurMusicTime(),0.0f );
							}
						}
						else
						{
							GameObject Control = UnityEngine.Object.Instantiate(Character) as GameObject;

							// Strip the suffix Unity adds so the instance carries its prefab's
							// name, which the name comparisons in this class rely on.
							Control.name = Control.name.Replace("(Clone)",string.Empty);
							
							EnemyGroupControl Enemy = Control.GetComponent<EnemyGroupControl>();
							Enemy.SetData( _noteInfoList[i][_nCurEnmeyIndex[i]]._fSec, nFloor, ref _fBPS, ref _nCurEnmeyIndex[i],_bgmManager.GetCurMusicTime(),0.0f );
						}
						
						
						// Each spawn counts toward _maxCount in IsFinishGame.
						_curCount++;
					}
				}
			}
			
		}
	}
	
	
	private void LoadNoteData(string szFileName)
	{
		// Chart format: a description line, the BPM, an unused integer, then one line per note as
		// floor, type, a skipped third field, and seconds.
		TextAsset stageData  = Resources.Load("NoteData/"+szFileName) as TextAsset;
		StringReader reader = new StringReader(stageData.text);
		
		string szInfo = reader.ReadLine (); // 설명은 무시합니다.
		_fBPM = Convert.ToSingle (reader.ReadLine ());
		
		int nTempMs = Convert.ToInt32(reader.ReadLine ());//Mercyful 000.mp3(현재는 사용 안함)
		
		// Seconds per bar of four beats, 4 / (BPM / 60); 150 BPM gives 1.6 s.
		_fBPS = 4f / (_fBPM / 60f);
		
		string szLine = string.Empty;
		int nFloor = 0;
		int nType = 0;
		float fSec = 0.0f;
		
		NoteInfo nInfo;
		
		while ( (szLine = reader.ReadLine ()) != null )
		{
			string[] spArray = szLine.Split (',');
			
			nFloor = Convert.ToInt32 (spArray [0]);
			nType = Convert.ToInt32 (spArray [1]);
			
			fSec = Convert.ToSingle (spArray [3]);
			
			nInfo = new NoteInfo ();
			nInfo._nFloor = nFloor;
			nInfo._nType = nType;
			nInfo._fSec = fSec;
			
			// A note with the same floor and time as one already in its type's list is dropped, so
			// it is neither spawned nor counted.
			if ( ! _noteInfoList[nType-1].Exists( (NoteInfo i) => nFloor == i._nFloor && fSec == i._fSec ) )
			{
				_noteInfoList[nType-1].Add (nInfo);
			}
			_lastTime = nInfo._fSec;
		}
		
		// Cursors restart at zero, and the totals are summed over all lists.
		for( int i = 0 ; i < _pfCharacter.Length ; i++ )
		{
			_nCurEnmeyIndex[i] = 0;
			_maxEnemyIndex[i] = _noteInfoList[i].Count;
			_maxCount += _noteInfoList[i].Count;
		}

		reader.Close ();
	}
	public float GetCurDistance()
	{
		return _bgmManager.GetCurMusicTime();
	}
	
	/// <summary>
	/// Beats = seconds × BPM / 60; BeatsToSeconds is the inverse.
	/// </summary>
	public float SecondsToBeats ( float seconds, float bpm ) {
		return seconds * bpm / 60.0f;
	}
	
	public float BeatsToSeconds ( float beats, float bpm ) {
		return beats * 60.0f / bpm;
	}
	
	/// <summary>
	/// Index counts quarter-beats: 1 s at 120 BPM is 2 beats, index 8, and IndexToSeconds maps 8
	/// back to 1 s.
	/// </summary>
	public float SecondsToIndex(float fSec, float fBPM)
	{
		return  (fSec * fBPM / 60.0f) * 4f;
	}
	
	public float IndexToSeconds(float fIndex, float fBPM)
	{
		return (fIndex / fBPM * 60f)/4f;
	}
	
	public bool IsFinishGame()
	{
		// The game is over once the music is a bar past the last note, or its time reads 0, and
		// every counted note has been spawned.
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
	
	public void CreatObject( string ObjName )
	{
		GameObject Control = null;
		// Items go on floor 6 with a local cursor, so the note cursors are untouched.
		int Type = 6;
		int index = 0;
		
		if( ObjName.Equals("RandomItem") )
		{
			// Range(0,3) yields 0, 1 or 2, one per item name.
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
		
		// A name that matches no prefab spawns nothing.
		if( Control == null ) return;
		
		
		// Items appear half a bar ahead of the current music time.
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
	/// The first prefab with this name wins; if none matches, the previous replacement stays.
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
	/// Builds one inactive list per non-null prefab, sized by its note count: more than 100 notes
	/// gives 10 objects, more than 50 gives 5, otherwise 1, while Thief and CoinBox always get 5.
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

				// Pooled objects keep the exact prefab name so ShowPoolObject can find their list.
				obj.name = _pfCharacter[i].name;

				PoolObject(i, obj);
			}
		}
	}

	/// <summary>
	/// Deactivating marks the object as free for ShowPoolObject to hand out again.
	/// </summary>
	public void PoolObject(int nindex,GameObject obj){  
		obj.SetActive(false);
		pooledObjects[nindex].Add(obj);
	}

	/// <summary>
	/// Finds the prefab named like PoolObj and returns its first inactive instance, activated, or
	/// grows that pool by one new active instance; returns null when no prefab has that name.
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
							GameObject PoolControl = pooledObjects[i][j];
							PoolControl.SetActive(true);
							return PoolControl;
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
	
}
