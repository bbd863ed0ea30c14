/*
 * Shop panel with cash, coin and ticket tabs whose purchase buttons pass an item id and currency
 * type to UIManager.CashBuyBox. Show and Update also drive a rewarded-ad button. It stays greyed
 * behind a countdown label until a cooldown measured from UIManager._UnityADTime runs out, or
 * shows Sold Out once the stored UnityADCont count reaches GameDefine.MaxADCount. Opening and
 * closing play button animations and hide or restore the world map's 3D character.
 */
using UnityEngine;
using System.Collections;

public class UIShop : UIBase 
{
	public UIToggle CashShopToggle;
	public UIToggle CoinShopToggle;
	public UIToggle TicketShopToggle;

	public UILabel[] CashPrices;

	public GameObject ShopBtn;
	public GameObject CloseBtn;

	public UILabel _ShopUnityADTime;
	public UISprite _ViewAdBtn;

	public UILabel _tipGetCash;

	private UINoticeBox pNoticeBox;

	void Start()
	{
		pNoticeBox = UIManager.Instance._NoticeBox.GetComponent<UINoticeBox>();
		if( pNoticeBox == null)
			Debug.Log( "UIShop Class Start pNoticeBox == Null");
	}

	public override void Show()
	{
		_tipGetCash.text = GameDefine.GetLocalText( 36);
		ShopBtn.GetComponent<Animator>().enabled = true;
		ShopBtn.GetComponent<Animator>().SetTrigger("Shop_btn_Ani");
		CloseBtn.GetComponent<Animator>().SetTrigger("StartAni");
		NGUITools.SetActive( gameObject, true);
		
		if( !_bInitialized)
			Initialize();

		NetworkManager.Instance.googleAnalytics.LogScreen("Shop");

		UIWorldMap pWorldmap = UIManager.Instance.GetUIComponent<UIWorldMap>();
		if( pWorldmap.gameObject.activeInHierarchy)
			pWorldmap.Hide3DChar();

		_ViewAdBtn.spriteName = "popup_06";
		// Sold Out also freezes the label, because Update returns early on that exact text.
		if( CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt( "UnityADCont") >= GameDefine.MaxADCount)
		{
			_ShopUnityADTime.enabled = true;
			_ShopUnityADTime.text = "Sold Out";
			_ViewAdBtn.spriteName = "popup_06";
		}
		else
		{
			// Show uses a fixed 600 s cooldown; e.g. 125 s left formats as 2:05 and the button
			// stays greyed.
			float leftTime = 600f - (Time.realtimeSinceStartup - UIManager.Instance._UnityADTime);
			if( leftTime <= 0)
			{
				_ShopUnityADTime.enabled = false;
				_ViewAdBtn.spriteName = "popup_05";
			}
			else
			{
				_ShopUnityADTime.enabled = true;

				_ShopUnityADTime.text = string.Format("{0:0}:{1:00}", Mathf.Floor(leftTime / 60), Mathf.Floor(leftTime % 60));
				_ViewAdBtn.spriteName = "popup_06";
			}
		}
	}

	void Update()
	{
		if( _ShopUnityADTime.enabled)
		{
			if( _ShopUnityADTime.text.Equals( "Sold Out"))
				return;

			// Update measures against the notice box's _EVENTTIME instead and re-enables the
			// button once the time left reaches zero.
			float leftTime = pNoticeBox._EVENTTIME - (Time.realtimeSinceStartup - UIManager.Instance._UnityADTime);
			_ShopUnityADTime.text = string.Format("{0:0}:{1:00}", Mathf.Floor(leftTime / 60), Mathf.Floor(leftTime % 60));

			if( leftTime <= 0)
			{
				_ShopUnityADTime.enabled = false;
				_ViewAdBtn.spriteName = "popup_05";
			}
		}
	}

	public override void Hide()
	{
		StartCoroutine("Close_Ani");
	}

	/// <summary>
	/// Waits 0.6 s so the back animations play before the panel is deactivated and the 3D character
	/// returns.
	/// </summary>
	IEnumerator Close_Ani()
	{
		ShopBtn.GetComponent<Animator>().SetTrigger("Back_btn_Ani");
		CloseBtn.GetComponent<Animator>().SetTrigger("BackAni");
		yield return new WaitForSeconds(0.6f);
		NGUITools.SetActive( gameObject, false);
		ShopBtn.GetComponent<Animator>().enabled = false;

		UIWorldMap pWorldmap = UIManager.Instance.GetUIComponent<UIWorldMap>();
		if( pWorldmap.gameObject.activeInHierarchy)
			pWorldmap.Show3DChar();
	}

	public override void Initialize()
	{		
		CashPrices[0].text = "￦ 3300";
		CashPrices[1].text = "￦ 5500";
		CashPrices[2].text = "￦ 11000";
		CashPrices[3].text = "￦ 29700";
		CashPrices[4].text = "￦ 49500";

		_bInitialized = true;
	}

	public void OnClickCash( string strID)
	{
		UIManager.Instance.CashBuyBox( strID, (int)CASHTYPE.CASH);
	}

	public void OnClickCoin( string strID)
	{
		UIManager.Instance.CashBuyBox( strID, (int)CASHTYPE.COIN);
	}

	public void OnClickTicket( string strID)
	{
		UIManager.Instance.CashBuyBox( strID, (int)CASHTYPE.TICKET);
	}

	/// <summary>
	/// Only the tab matching the given CASHTYPE value is switched on; an unknown value leaves all
	/// toggles as they were.
	/// </summary>
	public void SetOpenCashShop( int bCashshop)
	{
		if( bCashshop == (int)CASHTYPE.CASH)
		{
			CashShopToggle.value = true;
			CoinShopToggle.value = false;
			TicketShopToggle.value = false;
		}
		
		if( bCashshop == (int)CASHTYPE.COIN)
		{
			CashShopToggle.value = false;
			CoinShopToggle.value = true;
			TicketShopToggle.value = false;
		}
		
		if( bCashshop == (int)CASHTYPE.TICKET)
		{
			CashShopToggle.value = false;
			CoinShopToggle.value = false;
			TicketShopToggle.value = true;
		}
	}

	public void FreeCash()
	{
		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip);

		UIManager.Instance.GetUIComponent<UIWaitingRoom>().TabjoyShowOfferwall();
	}

	public void ViewAD()
	{
		// A visible countdown label means the ad is cooling down or sold out, so the tap is
		// ignored; enabling it here blocks repeated taps while it stays enabled.
		if( _ShopUnityADTime.enabled)
			return;

		SFXController.Instance.PlayInteractionSound( SFXController.eSoundType.Flip);
		_ShopUnityADTime.enabled = true;
		_ViewAdBtn.spriteName = "popup_06";
		UIManager.Instance._NoticeBox.GetComponent<UINoticeBox>().ShopShowUnityAD();
	}
}
