/*
 * Shows three leaderboards (weekly, season-total and honor), each fetched from the server on
 * demand and cached until the panel hides. A toggle callback such as SendWeekRank starts the
 * SendRankList coroutine only when its list is empty. The coroutine parses the XML reply, stores
 * the player's own rank in _MyRankData, fills the matching list and builds grid items. Hide
 * empties the lists and grids, so the next opening fetches fresh data, while Update counts down to
 * a weekly reward date kept in ObscuredPrefs and advanced by SetRewardTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIRank : UIBase
{
	public UILabel _MyName;
	public UILabel _MyRank;
	public UILabel _MyScore;

	public UIGrid _WeekRankGrid;
	public UIGrid _TotalRankGrid;
	public UIGrid _HonorRankGrid;
	public GameObject _RankItem;
	public GameObject _HonorItem;

	public UIToggle _WeekRankTog;
	public UIToggle _TotalRankTog;
	public UIToggle _HonorRankTog;

	public UILabel _RankRewardTime;

	public UILabel _WeekRankName;
	public UILabel _TotalRankName;	
	public UILabel _HonorRankName;

	/// <summary>
	/// Seconds accumulated since the countdown label was last refreshed; reset once it passes one
	/// second.
	/// </summary>
	private float _SecCheck;
	private List<RankData> _WeekRankList = new List<RankData>();
	private List<RankData> _TotalRankList = new List<RankData>();
	private List<HonorRankData> _HonorList = new List<HonorRankData>();

	/// <summary>
	/// The player's own rank per board, index 0 weekly and 1 total; the honor board never writes
	/// here, so two slots cover both types that do.
	/// </summary>
	private RankData[] _MyRankData= new RankData[2];
	/// <summary>
	/// The default DateTime doubles as "not yet loaded"; Initialize reads the stored date only
	/// while the field still equals this value.
	/// </summary>
	private System.DateTime _RewardDate = new System.DateTime();
	
	public void SendWeekRank( bool val)
	{
		if( val)
		{
			// An empty list means nothing is cached, so the server is asked; otherwise the
			// player's cached weekly entry in _MyRankData[0] is shown again without a request.
			if( _WeekRankList.Count == 0)
				StartCoroutine( SendRankList( 0));
			else
			{
				_MyRank.text = _MyRankData[0].nRank.ToString();
				_MyName.text = (string)GameDefine._playerInfo.PlayerName;
				_MyScore.text = _MyRankData[0].Score.ToString();
			}
		}
	}

	public void SendTotalRank( bool val)
	{
		if( val)
		{
			// Same pattern as the weekly board, using slot 1 of _MyRankData.
			if( _TotalRankList.Count == 0)
				StartCoroutine( SendRankList( 1));
			else
			{
				_MyRank.text = _MyRankData[1].nRank.ToString();
				_MyName.text = (string)GameDefine._playerInfo.PlayerName;
				_MyScore.text = _MyRankData[1].Score.ToString();
			}
		}
	}

	public void SendHonorRank( bool val)
	{
		if( val)
		{
			// The honor board keeps no player rank, so the cached case only shows placeholders.
			if( _HonorList.Count == 0)
				StartCoroutine( SendRankList( 2));
			else
			{
				_MyRank.text = "-";
				_MyName.text = (string)GameDefine._playerInfo.PlayerName;
				_MyScore.text = "0";
			}
		}
	}

	public override void Show()
	{
		NGUITools.SetActive( gameObject, true);

		if( !_bInitialized)
			Initialize();

		// The weekly board is the default tab each time the panel opens.
		_WeekRankTog.value = true;
		_TotalRankTog.value = false;
		_HonorRankTog.value = false;

		_WeekRankName.text = GameDefine.GetLocalText( 40);
		_TotalRankName.text = GameDefine.GetLocalText( 41);
		_HonorRankName.text = GameDefine.GetLocalText( 42);
	}

	public override void Initialize()
	{
		if( _RewardDate == new System.DateTime())
		{						
			SetRewardTime();
		}

		_bInitialized = true;
	}

	/// <summary>
	/// Reads the stored reward date and, while it lies in the past, adds seven days, saves it and
	/// calls itself again, so the result is the first weekly step after now; e.g. a date three
	/// weeks and a day old is advanced four times and ends six days ahead.
	/// </summary>
	private void SetRewardTime()
	{
		_RewardDate = System.DateTime.Parse( ObscuredPrefs.GetString( "RankRewardDate"));

		if( System.DateTime.Compare( _RewardDate, System.DateTime.Now) <= 0)
		{
			_RewardDate = _RewardDate.AddDays( 7);
			// Saving before recursing keeps the stored date in step with each week added, so a
			// later session starts from the advanced value.
			ObscuredPrefs.SetString( "RankRewardDate", _RewardDate.ToString());
			SetRewardTime();
		}
	}

	public override void Hide()
	{
		_WeekRankList.Clear();
		// Destroy is deferred to the end of the frame, so the children stay in place and
		// childCount stays fixed during the loop; DetachChildren then unparents them at once so
		// the grid is empty before new items arrive.
		for( int i = 0; i < _WeekRankGrid.transform.childCount; i++)
		{
			DestroyObject( _WeekRankGrid.transform.GetChild(i).gameObject);
		}			
		_WeekRankGrid.transform.DetachChildren();

		_TotalRankList.Clear();
		for( int i = 0; i < _TotalRankGrid.transform.childCount; i++)
		{
			DestroyObject( _TotalRankGrid.transform.GetChild(i).gameObject);
		}			
		_TotalRankGrid.transform.DetachChildren();

		_HonorList.Clear();
		for( int i = 0; i < _HonorRankGrid.transform.childCount; i++)
		{
			DestroyObject( _HonorRankGrid.transform.GetChild(i).gameObject);
		}			
		_HonorRankGrid.transform.DetachChildren();

		_WeekRankTog.value = false;
		_TotalRankTog.value = false;
		_HonorRankTog.value = false;
		NGUITools.SetActive( gameObject, false);
	}

	void Update()
	{
		_SecCheck += Time.deltaTime;

		// Refreshes the countdown about once a second rather than every frame.
		if( _SecCheck > 1.0f)
		{
			_SecCheck = 0;

			// A reward date passed while the game runs moves on to the next one.
			if( System.DateTime.Compare( _RewardDate, System.DateTime.Now) <= 0)
				SetRewardTime();

			// The remaining time is split into parts for localized format string 37, e.g. 1 day 3
			// h 5 min 9 s passes 1, 3, 5 and 9.
			System.TimeSpan result = _RewardDate.Subtract( System.DateTime.Now);

			_RankRewardTime.text = string.Format( GameDefine.GetLocalText( 37), result.Days, result.Hours, result.Minutes, result.Seconds);
		}
	}

	/// <summary>
	/// nType picks the board (0 weekly, 1 season total, 2 honor) and with it the endpoint path, the
	/// XML node names and the list that receives entries.
	/// </summary>
	IEnumerator SendRankList( int nType)
	{	
		Dictionary<string, string> dicSend = new Dictionary<string, string>();
		// The user id comes from player info, or else from the stored CenterID, which is also
		// copied into player info; with neither, the request carries only the device id.
		if( GameDefine._playerInfo.PlayerID != string.Empty)
			dicSend.Add( "userid", (string)GameDefine._playerInfo.PlayerID);
		else if( ObscuredPrefs.HasKey( "CenterID"))
		{
			GameDefine._playerInfo.PlayerID = (ObscuredString)ObscuredPrefs.GetString( "CenterID");
			dicSend.Add( "userid", (string)GameDefine._playerInfo.PlayerID);
		}

		dicSend.Add( "deviceid", SystemInfo.deviceUniqueIdentifier);

		string path = string.Empty;
		
		if( nType == 0) // WEEK RANK
			path = "/ranking/non_week";
		else if( nType == 1) // TOTAL RANK
			path = "/ranking/non_season";
		else if( nType == 2) // HONOR RANK
			path = "/ranking/hall_of_fame";

		WWW auth = NetworkManager.Instance.POST2( path, dicSend);

		yield return auth;

		NetworkManager.Instance.HideNetLoading();

		XmlDocument xmlDocVersion = new XmlDocument();
		// A null XmlResolver stops the parser from resolving external entities or DTDs referenced
		// by the reply.
		xmlDocVersion.XmlResolver = null;

		if( auth.error == null)
		{
			xmlDocVersion.LoadXml( auth.text);

			XmlNode root;
			root = xmlDocVersion.DocumentElement;

			// A result of 0 means success; any other value is shown to the player in the error
			// popup.
			int Result = int.Parse( root.SelectSingleNode("result").InnerText);
			
			auth.Dispose();

			if( Result == 0)
			{
				// Placeholders are set first so the labels are reset even when the reply has no
				// rank data and the coroutine ends early.
				_MyRank.text = "-";
				_MyName.text = (string)GameDefine._playerInfo.PlayerName;
				_MyScore.text = "0";

				if( root.SelectSingleNode("rankdata").HasChildNodes == false)
					yield break;

				if( nType == 2) // Honor Rank
				{
					XmlNodeList RankList = root.SelectSingleNode("rankdata").ChildNodes;

					if( RankList.Count == 0)
						yield break;

					for( int i = 0; i < RankList.Count; i++)
					{
						HonorRankData pData = new HonorRankData();

						// Each honor entry's element name carries its week number after the first
						// four characters, which Substring(4) cuts off before parsing.
						pData.WeekNum = int.Parse( RankList[i].LocalName.Substring(4));
						pData.UserName = RankList[i].SelectSingleNode("nickname").InnerText;
						pData.NationCode = int.Parse( RankList[i].SelectSingleNode("nation").InnerText);
						// Device type text "1" becomes true, anything else false.
						pData.DeviceCode = System.Convert.ToBoolean( RankList[i].SelectSingleNode("devicetype").InnerText.ToString() == "1");

						_HonorList.Add( pData);
					}

					_MyRank.text = "-";
					_MyName.text = (string)GameDefine._playerInfo.PlayerName;
					_MyScore.text = "0";

					CreateHonorRankList();
				}
				else
				{
					// When the first child is named userranking it carries the player's own rank
					// and points; otherwise the player counts as unranked with zero points.
					if( root.SelectSingleNode("rankdata").FirstChild.Name.Equals("userranking"))
					{
						XmlNode mydata = root.SelectSingleNode("rankdata").FirstChild;

						// A rank of "-" means unranked; it is stored as 0 while the label keeps
						// "-".
						if( mydata.SelectSingleNode("rank").InnerText.Equals("-"))
						{
							_MyRankData[nType].nRank = 0;
							_MyRank.text = "-";
						}
						else
						{
							_MyRankData[nType].nRank = int.Parse( mydata.SelectSingleNode("rank").InnerText);
							_MyRank.text = _MyRankData[nType].nRank.ToString();
						}

						_MyRankData[nType].UserName = (string)GameDefine._playerInfo.PlayerName;
						_MyName.text = _MyRankData[nType].UserName;

						// An empty point value counts as zero instead of reaching int.Parse.
						if( mydata.SelectSingleNode("point").InnerText != string.Empty)
							_MyRankData[nType].Score = int.Parse( mydata.SelectSingleNode("point").InnerText);
						else
							_MyRankData[nType].Score = 0;
					}
					else
					{
						_MyRankData[nType].nRank = 0;
						_MyRank.text = "-";
						_MyRankData[nType].UserName = (string)GameDefine._playerInfo.PlayerName;
						_MyName.text = _MyRankData[nType].UserName;
						_MyRankData[nType].Score = 0;
					}

					_MyScore.text = _MyRankData[nType].Score.ToString();	

					string strnodetype = string.Empty;
					if( nType == 0)
						strnodetype = "week_ranking";
					else if( nType == 1)
						strnodetype = "season_ranking";

					// Only week_ranking or season_ranking children are read, which skips the
					// userranking node handled above.
					XmlNodeList RankList = root.SelectSingleNode("rankdata").SelectNodes( strnodetype);

					if( RankList.Count == 0)
						yield break;

					for( int i = 0; i < RankList.Count; i++)
					{
						RankData pData = new RankData();

						pData.nRank = int.Parse( RankList[i].SelectSingleNode("rank").InnerText);
						pData.PetID = int.Parse( RankList[i].SelectSingleNode("pet").InnerText);
						pData.FigureID = int.Parse( RankList[i].SelectSingleNode("figure").InnerText);
						pData.UserLv = int.Parse( RankList[i].SelectSingleNode("playerlv").InnerText);
						pData.UserName = RankList[i].SelectSingleNode("nickname").InnerText;
						pData.Score = int.Parse( RankList[i].SelectSingleNode("point").InnerText);
						pData.NationCode = int.Parse( RankList[i].SelectSingleNode("nation").InnerText);
						pData.DeviceCode = System.Convert.ToBoolean( RankList[i].SelectSingleNode("devicetype").InnerText.ToString() == "1");

						if( nType == 0)
							_WeekRankList.Add( pData);
						else if( nType == 1)
							_TotalRankList.Add( pData);
					}

					if( nType == 0)
						CreateWeekRankList();
					else if( nType == 1)
						CreateTotalRankList();
				}						
			}
			else
			{
				// The numeric result code is prefixed to the localized error text so the failing
				// code stays visible.
				string strmessage = "Send Rank : " + Result + "\n" + GameDefine.GetLocalText( 26);
				UIManager.Instance.ShowMessagePopup( strmessage);
				yield break;
			}
		}
		else
		{
			// A transport error shows the same localized message without a code.
			string strmessage = GameDefine.GetLocalText( 26);
			UIManager.Instance.ShowMessagePopup( strmessage);
			auth.Dispose();
			yield break;
		}
	}

	private void CreateWeekRankList()
	{
		if( _WeekRankList.Count == 0)
			return;

		for( int i = 0; i < _WeekRankList.Count; i++)
		{
			GameObject pItem = Instantiate( _RankItem, Vector3.zero, Quaternion.identity) as GameObject;
			pItem.transform.parent = _WeekRankGrid.transform;
			pItem.transform.localScale = Vector3.one;
			// Padding the rank to two digits makes the alphabetic grid order follow rank order for
			// ranks 1 to 99, e.g. Week03 before Week10.
			pItem.transform.name = "Week" + _WeekRankList[i].nRank.ToString("00");

			pItem.GetComponent<UIRankItem>().SetRankItem( _WeekRankList[i], false);
		}

		_WeekRankGrid.sorting = UIGrid.Sorting.Alphabetic;
		_WeekRankGrid.Reposition();
	}

	private void CreateTotalRankList()
	{
		if( _TotalRankList.Count == 0)
			return;

		for( int i = 0; i < _TotalRankList.Count; i++)
		{
			GameObject pItem = Instantiate( _RankItem, Vector3.zero, Quaternion.identity) as GameObject;
			pItem.transform.parent = _TotalRankGrid.transform;
			pItem.transform.localScale = Vector3.one;
			pItem.transform.name = "total" + _TotalRankList[i].nRank.ToString("00");

			pItem.GetComponent<UIRankItem>().SetRankItem( _TotalRankList[i], false);
		}

		_TotalRankGrid.sorting = UIGrid.Sorting.Alphabetic;
		_TotalRankGrid.Reposition();
	}

	private void CreateHonorRankList()
	{
		if( _HonorList.Count == 0)
			return;

		for( int i = 0; i < _HonorList.Count; i++)
		{
			GameObject pItem = Instantiate( _HonorItem, Vector3.zero, Quaternion.identity) as GameObject;
			pItem.transform.parent = _HonorRankGrid.transform;
			pItem.transform.localScale = Vector3.one;
			// Honor items are named by list index, so the grid keeps the server's order.
			pItem.transform.name = "Honor" + i.ToString("00");

			pItem.GetComponent<UIHonorRankItem>().SetRankItem( _HonorList[i]);
		}

		_HonorRankGrid.sorting = UIGrid.Sorting.Alphabetic;
		_HonorRankGrid.Reposition();
	}
}
