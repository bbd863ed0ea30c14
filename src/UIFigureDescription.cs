/*
 * Shows one figure or pet at a time in a detail panel and lets the player pay coins to raise its
 * level. SetPigureDescription or SetPetsDescription spawns the 3D model under the shared root,
 * records which kind is shown in _figure, and fills the labels through FigureinfoSet or
 * PetinfoSet. OnBtnLevelUp reads the price back from the label those methods filled. SendMyUpgrade
 * first asks the server for a token, then posts the raised level string with that token and
 * applies the server's reply. bLevelupCheck blocks further upgrades from the moment a request
 * starts until LevelUpDelay or the next Show clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIFigureDescription : UIBase
{
	public UILabel _healthLabel = null;
	public UILabel _abilityLable = null;
	public UILabel _healthLabel1 = null;
	public UILabel _abilityLable1 = null;
	public UILabel _nameLabel = null;
	public UILabel _levelLabel = null;
	public UILabel _SkillScript = null;
	public UILabel _IntroScript = null;
	public UILabel _LevelPrice = null;
	public UILabel _FullLevelGift = null;
	public UISprite _FullLevelIcon = null;
	public UIPelnevanBar _expBar = null;
	public Transform _figureRootTrans = null;
	public Transform _PetRootTrans = null;
	public Transform _propRootTrans = null;
	public GameObject _levelUpEffect = null;
	public GameObject[] _PetGrid;
	GameObject _figureGo = null;
	GameObject _petGo = null;
	/// <summary>
	/// Created once and kept across Hide, so both setup methods spawn it only when it is null.
	/// </summary>
	GameObject _figureBottom = null;
	/// <summary>
	/// Position in the digit string stored under MyFigures and key into dicCharacterInfo; Hide sets
	/// it to -1, which SendMyUpgrade treats as nothing to upgrade.
	/// </summary>
	int _figureID = 0;
	/// <summary>
	/// Position in the digit string stored under MyPets, reset to -1 by Hide in the same way as
	/// _figureID.
	/// </summary>
	int _PetID = 0;
	/// <summary>
	/// True while a figure rather than a pet is shown; it selects the upgrade branch and the shelf
	/// that OnBtnBack returns to.
	/// </summary>
	bool _figure = false;
	bool bLevelupCheck = false;
	
	public override void Show()
	{
		NGUITools.SetActive(this.gameObject, true);
		// Clears the level-up lock so a lock left set during an earlier showing does not block the
		// button.
		bLevelupCheck = false;
		
		if (!_bInitialized)
			Initialize();
	}
	public override void Hide()
	{
		// Only the figure model is destroyed here; the pet model is destroyed in OnBtnBack.
		if (_figureGo != null)
		{
			Destroy(_figureGo);
		}
		
		_figureID = -1;
		_PetID = -1;
		// Turns the display root 180 degrees around Y before the panel is hidden.
		_figureRootTrans.localRotation = Quaternion.Euler(new Vector3(0f, 180, 0f));

		NGUITools.SetActive(this.gameObject, false);
	}
	
	public override void Initialize()
	{
		_bInitialized = true;
	}
	
	public void OnBtnBack()
	{
 		// If an object tagged PetGuard exists, the tutorial counter is set and saved and the guard
 		// is removed.
 		GameObject tTutorialGuard = GameObject.FindGameObjectWithTag("PetGuard");
		if (tTutorialGuard != null)
		{
			GameDefine.nTutorial = 15;
			ObscuredPrefs.SetInt("Tutorial", 15);
			DestroyObject(tTutorialGuard);
		}
		_levelUpEffect.SetActive(false);
		UIManager.Instance.HideUI(UIManager.eUI.UI_FigureDescription);
		UIManager.Instance.ScreenFade(0.15f);
		// Returns to the shelf that matches what was shown; in the pet case the pet model is
		// destroyed here because Hide does not do it.
		if(_figure)
			UIManager.Instance.ShowUI(UIManager.eUI.UI_FigureShelf);
		else
		{
			Destroy(_petGo);
			UIManager.Instance.ShowUI(UIManager.eUI.UI_PetShelf);
		}
		WaitingRoomReactionController tReaction = GameObject.Find("WaitingRoomReaction").GetComponent<WaitingRoomReactionController>();
	}
	
	
	
	void OnBtnLevelUp()
	{
		// Ignored while an upgrade request or its effect is running.
		if (bLevelupCheck)
			return;
		
		// These are the texts FigureinfoSet and PetinfoSet write for a maxed or unowned item, so
		// there is no price to parse.
		if (_LevelPrice.text.Equals("MAX") || _LevelPrice.text.Equals("--"))
			return;
		
		GameObject tTutorialGuard = GameObject.FindGameObjectWithTag("PetGuard");
		if (tTutorialGuard != null)
		{
			GameDefine.nTutorial = 12;
			ObscuredPrefs.SetInt("Tutorial", 12);
			DestroyObject(tTutorialGuard);
		}
		
		// The price label uses thousands separators, so 12,500 becomes 12500 for int.Parse and for
		// the coin field sent to the server.
		string value = _LevelPrice.text.Replace(",", string.Empty);
		
		// This coin check is local only; the count is finally set from the server's reply in
		// SendMyUpgrade.
		if (ObscuredPrefs.GetInt("GameCoin") < int.Parse(value) )
		{
			UIManager.Instance.ShowNoticePopup(10);
			return;
		}
		
		StartCoroutine (SendMyUpgrade(value));
	}
	
	
	IEnumerator SendMyUpgrade(string CoinVal)
	{
		// Set before any network work so repeated taps are refused during both requests. Only
		// LevelUpDelay, after a successful upgrade, or the next Show clears it.
		bLevelupCheck = true;
		Dictionary<string, string> dicSend = new Dictionary<string, string>();
		// The player ID falls back to the stored CenterID, which is also copied into the player
		// info; if neither exists, the request goes without a userid.
		if(GameDefine._playerInfo.PlayerID != "")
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
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
		
		System.DateTime now = DateTime.Now.ToLocalTime();
		// uts is the number of seconds since the Unix epoch, with both times taken in local time.
		// It is formatted with the invariant culture so the decimal separator is a dot.
		System.TimeSpan span = now - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
		string timestamp = span.TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture);
		dicSend.Add("uts", timestamp);
		
		WWW auth = NetworkManager.Instance.POST2("/auth/gettoken", dicSend);
		yield return auth;
		yield return new WaitForSeconds(1.0f);
		NetworkManager.Instance.HideNetLoading();
		
		XmlDocument xmlDocVersion = new XmlDocument();
		XmlNodeList xmlNodeList = null;
		
		string Token = string.Empty;
		
		if( auth.error != null )
		{
			string strmessage = GameDefine.GetLocalText ( 26 );
			UIManager.Instance.ShowMessagePopup(strmessage);
			
			auth.Dispose();
			yield break;
		}
		else
		{
			xmlDocVersion.LoadXml ( auth.text );
			
			XmlNode root = xmlDocVersion.DocumentElement;
			
			// A result of 0 carries the token; 6 and 7 get their own notice, and any other code is
			// shown with the generic message.
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			
			if ( Result == 0 )
			{
				Token = root.SelectSingleNode("token").InnerText;
			}
			else
			{
				if(Result == 6 || Result == 7)
				{
					UIManager.Instance.ShowNoticePopup(5);
				}
				else
				{
					string strmessage = "Send TicketAuth : " + Result.ToString() + "\n" + GameDefine.GetLocalText ( 26 );
					UIManager.Instance.ShowMessagePopup(strmessage);
				}
				// Without a token no upgrade is sent.
				auth.Dispose();
				yield break;
			}
		}
		
		auth.Dispose();
		
		// The same dictionary is refilled for the upgrade request, so the identity fields are
		// added again.
		dicSend.Clear();
		
		if(GameDefine._playerInfo.PlayerID != "")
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
		dicSend.Add("deviceid", SystemInfo.deviceUniqueIdentifier);
		if(_figure)
		{
			if(_figureID==-1)
				yield break;
			
			// Levels are stored one digit per item, at the item's ID position. For example,
			// MyFigures 1310 with _figureID 1 reads 3, raises it to 4 and sends 1410; a level of 8
			// is sent unchanged.
			string strMyFigures = ObscuredPrefs.GetString("MyFigures");
			int nLevel = int.Parse(strMyFigures.Substring(_figureID, 1));
			if (nLevel < 8)
			{
				nLevel ++;
				strMyFigures = strMyFigures.Remove(_figureID, 1);
				strMyFigures = strMyFigures.Insert(_figureID, nLevel.ToString());
			}
			// The whole raised string is sent together with the price and the token; nothing is
			// stored locally until the server answers.
			dicSend.Add("type", "myfigures");
			dicSend.Add("upstring", strMyFigures);
		}
		else
		{
			if(_PetID==-1)
				yield break;
			
			string strMypets = ObscuredPrefs.GetString("MyPets");
			int nLevel = int.Parse(strMypets.Substring(_PetID, 1));
			if (nLevel < 8)
			{
				nLevel ++;
				strMypets = strMypets.Remove(_PetID, 1);
				strMypets = strMypets.Insert(_PetID, nLevel.ToString());
			}
			dicSend.Add("type", "mypets");
			dicSend.Add("upstring", strMypets);
		}
		dicSend.Add("coin", CoinVal);
		dicSend.Add("token", Token);
		
		WWW BuySend = NetworkManager.Instance.POST2("/lobby/upgrade", dicSend);
		yield return BuySend;
		
		NetworkManager.Instance.HideNetLoading();
		
		// The same XML document is emptied and reused for the second reply.
		xmlDocVersion.RemoveAll();
		xmlNodeList = null;
		if( BuySend.error != null )
		{
			string strmessage = GameDefine.GetLocalText ( 26 );
			UIManager.Instance.ShowMessagePopup(strmessage);
			BuySend.Dispose();
			yield break;
		}
		xmlDocVersion.LoadXml ( BuySend.text );
		{
			XmlNode root = xmlDocVersion.DocumentElement;
			
			int Result = int.Parse(root.SelectSingleNode("result").InnerText);
			BuySend.Dispose();
			
			// The reply's type decides which item was raised, and its upstring replaces the stored
			// level string, so the server's version takes the place of the one that was sent.
			if(Result == 0)
			{
				
				if(root.SelectSingleNode("type").InnerText.Equals("myfigures"))
				{
					// Player info is raised first so that FigureinfoSet reads the new level and
					// the next price.
					GameDefine._playerInfo.FigureLevelup(_figureID);
					FigureinfoSet(_figureID);
					ObscuredPrefs.SetString("MyFigures", root.SelectSingleNode("upstring").InnerText);			
					
					// Plays the selection animation once, then queues the model's own default clip
					// so it goes back to it afterwards.
					string AniClipName = _figureGo.animation.clip.name;
					
					_figureGo.animation.Play("Select_Ani");
					_figureGo.animation.PlayQueued(AniClipName);
					_levelUpEffect.SetActive(true);
					StartCoroutine("LevelUpDelay", 1.0f);
					
				}
				else if(root.SelectSingleNode("type").InnerText.Equals("mypets"))
				{
					GameDefine._playerInfo.MyPetLevelup(_PetID);
					PetinfoSet(_PetID);
					ObscuredPrefs.SetString("MyPets", root.SelectSingleNode("upstring").InnerText);
					_petGo.GetComponent<Animator>().SetBool("Skill", true);
					_levelUpEffect.SetActive(true);
					StartCoroutine("LevelUpDelay", 1.0f);
				}
				// The coin total is taken from the reply rather than subtracted locally.
				GameDefine._playerInfo.PlayerGameMoney = int.Parse(root.SelectSingleNode("gamecoin").InnerText);
				ObscuredPrefs.SetInt("GameCoin", GameDefine._playerInfo.PlayerGameMoney);
			}
			else
			{
				// Result 5 shows the no-cash popup; any other code is shown with the generic
				// message.
				if(Result == 5)
				{
					UIManager.Instance.ShowNoCashPopup();
				}
				else
				{
					string strmessage = "Send Upgrade : " + Result.ToString() + "\n" + GameDefine.GetLocalText ( 26 );
					UIManager.Instance.ShowMessagePopup(strmessage);
				}
				yield break;
			}
		}
	}
	/// <summary>
	/// Started by name after a successful upgrade. It plays the sound, keeps the effect visible for
	/// duration seconds (1 at both call sites), then unlocks the level-up button.
	/// </summary>
	IEnumerator LevelUpDelay(float duration)
	{
		SFXController.Instance.PlayInteractionSound(SFXController.eSoundType.UpgradeLevelUp);
		yield return new WaitForSeconds(duration);
		_levelUpEffect.SetActive(false);
		bLevelupCheck = false;
	}
	/// <summary>
	/// Shows figure nFigureID by filling the labels, then loading Characters/Character_NN with
	/// fi.nID as two digits (7 gives Character_07). The model is placed at half scale on the GameUI
	/// layer. An ID missing from dicCharacterInfo only updates _figureID.
	/// </summary>
	public void SetPigureDescription(int nFigureID)
	{
		_figureID = nFigureID;
		
		if (GameDefine.dicCharacterInfo.ContainsKey(nFigureID))
		{
			FigureinfoSet(nFigureID);
			FigureInfo fi = GameDefine.dicCharacterInfo[nFigureID];
			PlayerFigure playerFigure = GameDefine._playerInfo.GetFigureInfo(nFigureID);			
			_figure = true;
			string strResource = string.Format("Prefabs/Characters/Character_{0}", fi.nID.ToString("00"));
			_figureGo = Instantiate(Resources.Load(strResource) as GameObject) as GameObject;
			_figureGo.transform.parent = _figureRootTrans;
			_figureGo.transform.localPosition = Vector3.zero;				
			_figureGo.transform.localRotation = Quaternion.identity;
			_figureGo.transform.localScale = Vector3.one*0.5f;
			NGUITools.SetLayer(_figureGo, LayerMask.NameToLayer("GameUI"));
			
			if (_figureBottom == null)
			{
				_figureBottom = Instantiate(Resources.Load("Prefabs/Characters/Prop")) as GameObject;
				_figureBottom.transform.parent = _propRootTrans;
				_figureBottom.transform.localPosition = new Vector3(0, -0.09f, 0);
				_figureBottom.transform.localRotation = Quaternion.Euler(new Vector3(-81.0f, 0, 0));
				_figureBottom.transform.localScale = Vector3.one;
				NGUITools.SetLayer(_figureBottom, LayerMask.NameToLayer("GameUI"));
			}
			
			Animation figureAnim = _figureGo.GetComponent<Animation>();
			if (figureAnim != null)
			{
				figureAnim.Play();
			}
			
		}
	}
	/// <summary>
	/// Fills the labels from the static tables and shows the current and next level side by side.
	/// Current values are read at index level-1 and next values at index level, so level 3 reads
	/// entries 2 and 3; at level 8 both sides show the same value. An unowned figure shows entries
	/// 0 and 1, Lv.1 and the -- price.
	/// </summary>
	void FigureinfoSet(int nFigureID)
	{
		FigureInfo fi = GameDefine.dicCharacterInfo[nFigureID];
		bool bHave = GameDefine._playerInfo.IsExistFigure(nFigureID);
		PlayerFigure playerFigure = GameDefine._playerInfo.GetFigureInfo(nFigureID);
		
		if(_nameLabel != null)
		{
			if(GameDefine.bIsKorean)
			{
				_nameLabel.text = fi.szCharName;
			}
			else
			{
				_nameLabel.text = fi.szCharName_EN;
			}
		}
		
		if (_healthLabel != null)
		{
			FigureType ft = GameDefine.dicFigureTypeInfo[fi.byType];
			if(bHave)
			{
				_healthLabel.text = ft.nLevelHealth[(int)playerFigure._nFigureLevel-1].ToString();
				if((int)playerFigure._nFigureLevel>=8)
				{
					_healthLabel1.text = _healthLabel.text;
				}
				else
				{
					_healthLabel1.text = ft.nLevelHealth[(int)playerFigure._nFigureLevel].ToString();
				}
			}
			else
			{
				_healthLabel.text = ft.nLevelHealth[0].ToString();
				_healthLabel1.text = ft.nLevelHealth[1].ToString();	
			}
		}
		if (_abilityLable != null)
		{
			string strPassive = GameDefine.bIsKorean? GameDefine.dicPassiveInfo[fi.byPassiveA].szExplainPassive : GameDefine.dicPassiveInfo[fi.byPassiveA].szExplainPassive_EN;
			if(bHave)
			{
				_abilityLable.text = string.Format(strPassive, GameDefine.dicPassiveInfo[fi.byPassiveA].fLevelValue[(int)playerFigure._nFigureLevel-1]);
				
				if((int)playerFigure._nFigureLevel>=8)
				{
					_abilityLable1.text = _abilityLable.text;
				}
				else
				{
					_abilityLable1.text = string.Format(strPassive, GameDefine.dicPassiveInfo[fi.byPassiveA].fLevelValue[(int)playerFigure._nFigureLevel]);	
				}
			}
			else
			{
				_abilityLable.text = string.Format(strPassive, GameDefine.dicPassiveInfo[fi.byPassiveA].fLevelValue[0]);	
				_abilityLable1.text = string.Format(strPassive, GameDefine.dicPassiveInfo[fi.byPassiveA].fLevelValue[1]);
			}
		}
		if (_levelLabel != null)
		{
			if(bHave)
			{
				_levelLabel.text = string.Format("Lv.{0}", playerFigure._nFigureLevel);
			}
			else
			{
				_levelLabel.text = string.Format("Lv.{0}", 1);
			}
		}
		if (_SkillScript != null)
		{
			_SkillScript.text = GameDefine.bIsKorean? fi.szSkillScript : fi.szSkillScript_EN;
		}
		if (_IntroScript != null)
		{
			_IntroScript.text = GameDefine.bIsKorean? fi.szIntroScript : fi.szIntroScript_EN;
		}
		
		if (_FullLevelGift != null)
		{
			_FullLevelGift.text = fi.szFullLevelGift;
		}
		
		if (_FullLevelIcon != null)
		{
			_FullLevelIcon.spriteName = fi.szFullLevelImage;
		}
		if (_expBar != null)
		{
			if(bHave)
			{
				_expBar.SetVisibleBar(playerFigure._nFigureLevel);
			}
			else
			{
				_expBar.SetVisibleBar(1);
			}
		}
		
		if (_LevelPrice != null)
		{
			if(bHave)
			{
				if((int)playerFigure._nFigureLevel >= 8)
				{
					_LevelPrice.text = "MAX";
				}
				else
				{
					// The cost of the next step is read at index level-1. The format adds
					// thousands separators, which OnBtnLevelUp strips again.
					_LevelPrice.text = GameDefine.dicFigureCostInfo[fi.byCost].nLevelCost[(int)playerFigure._nFigureLevel-1].ToString("###,##0");
				}
			}
			else
			{
				_LevelPrice.text = "--";
			}
		}
		
		// Only the marker for the figure's grade is shown: grade 3 activates _PetGrid[2] and hides
		// the others.
		for(int i=0; i<_PetGrid.Length; i++)
		{
			if(i==fi.byGrade-1)
			{
				_PetGrid[i].SetActive(true);
			}
			else
			{
				_PetGrid[i].SetActive(false);
			}
		}
	}
	/// <summary>
	/// Pet version of FigureinfoSet, using the pet's own level with the same current and next
	/// indexing. Pets show no health. Their ability text comes from the passive table when Passive
	/// is nonzero and from the Drow table otherwise. There is no unowned case, so the price is
	/// either a number or MAX.
	/// </summary>
	void PetinfoSet(int nFigureID)
	{
		PetInfo pi = GameDefine._playerInfo.GetMyPetDataByID(nFigureID);
		
		if(_nameLabel != null)
		{			
			if(GameDefine.bIsKorean)
			{
				_nameLabel.text = pi.PetName;
			}
			else
			{
				_nameLabel.text = pi.PetName_EN;
			}
		}
		
		if (_healthLabel != null)
		{
			_healthLabel.text = "--";
			_healthLabel1.text = "--";
		}
		if (_abilityLable != null)
		{
			if(pi.Passive != 0)
			{
				string strPassive = GameDefine.bIsKorean? GameDefine.dicPassiveInfo[(byte)pi.Passive].szExplainPassive : GameDefine.dicPassiveInfo[(byte)pi.Passive].szExplainPassive_EN;
			
				_abilityLable.text = string.Format(strPassive, GameDefine.dicPassiveInfo[(byte)pi.Passive].fLevelValue[pi.nLevel-1]);
				
				if(pi.nLevel>=8)
				{
					_abilityLable1.text = _abilityLable.text;
				}
				else
				{
					_abilityLable1.text = string.Format(strPassive, GameDefine.dicPassiveInfo[(byte)pi.Passive].fLevelValue[pi.nLevel]);
				}
			}
			else
			{
				string strPassive = GameDefine.bIsKorean? GameDefine.dicDrowInfo[pi.Drow].szExplain : GameDefine.dicDrowInfo[pi.Drow].szExplain_EN;
				
				_abilityLable.text = string.Format(strPassive, GameDefine.dicDrowInfo[pi.Drow].fLevelValue[pi.nLevel-1]);
				if(pi.nLevel>=8)
				{
					_abilityLable1.text = _abilityLable.text;
				}
				else
				{
					_abilityLable1.text = string.Format(strPassive, GameDefine.dicDrowInfo[pi.Drow].fLevelValue[pi.nLevel]);
				}
			}
		}
		if (_levelLabel != null)
		{
			_levelLabel.text = string.Format("Lv.{0}", pi.nLevel);
		}
		if (_SkillScript != null)
		{
			_SkillScript.text = GameDefine.bIsKorean? pi.szScript : pi.szScript_EN;
		}
		if (_IntroScript != null)
		{
			_IntroScript.text = GameDefine.bIsKorean? pi.strCaption : pi.strCaption_EN;
		}
		
		if (_expBar != null)
		{
			_expBar.SetVisibleBar(pi.nLevel);
		}
		
		if (_LevelPrice != null)
		{
			if(pi.nLevel >= 8)
			{
				_LevelPrice.text = "MAX";
			}
			else
			{
				// Pets use the figure cost table, keyed by the pet's Cost.
				_LevelPrice.text = GameDefine.dicFigureCostInfo[pi.Cost].nLevelCost[pi.nLevel-1].ToString("###,##0");
			}
			
		}
		
		// Shows only the marker at grade-1, as for figures.
		for(int i=0; i<_PetGrid.Length; i++)
		{
			if(i==pi.nGrade-1)
			{
				_PetGrid[i].SetActive(true);
			}
			else
			{
				_PetGrid[i].SetActive(false);
			}
		}
		
	}
	
	/// <summary>
	/// Loads Pet/Pet_NN (5 gives Pet_05) and turns off its SmoothFollow so it stays where it is
	/// placed. It puts the pet slightly raised at half scale on the GameUI layer, then fills the
	/// labels.
	/// </summary>
	public void SetPetsDescription(int nPetID)
	{
		_figure = false;
		_PetID = nPetID;
		
		string strResource = string.Empty;
		strResource = string.Format("Pet_{0}", nPetID.ToString("00"));
		
		_petGo = Instantiate(Resources.Load("Prefabs/Pet/" + strResource)) as GameObject;
		_petGo.GetComponent<SmoothFollow>().enabled = false;
		_petGo.SetActive(true);
		_petGo.transform.parent = _figureRootTrans;
		_petGo.transform.localPosition = new Vector3(0f, 0.1f, 0f);
		_petGo.transform.localRotation = Quaternion.identity;
		_petGo.transform.localScale = Vector3.one*0.5f;
		NGUITools.SetLayer(_petGo, LayerMask.NameToLayer("GameUI"));
		
		if (_figureBottom == null)
		{
			_figureBottom = Instantiate(Resources.Load("Prefabs/Characters/Prop")) as GameObject;
			_figureBottom.transform.parent = _propRootTrans;
			_figureBottom.transform.localPosition = new Vector3(0, -0.09f, 0);
			_figureBottom.transform.localRotation = Quaternion.Euler(new Vector3(-81.0f, 0, 0));
			_figureBottom.transform.localScale = Vector3.one;
			NGUITools.SetLayer(_figureBottom, LayerMask.NameToLayer("GameUI"));
		}
		
		PetinfoSet(nPetID);
	}
}
