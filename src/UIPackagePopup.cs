/*
 * Shows the shared package image, and on buy requests a cash purchase of "package_001", then hides
 * itself.
 */
using UnityEngine;

public class UIPackagePopup : MonoBehaviour {

	public UI2DSprite PopupImage;

	public void SetPopupImage(){
		// With no image set, the sprite already assigned stays shown.
		if(GameDefine._PackagePopupImage != null)
		{
			PopupImage.sprite2D = GameDefine._PackagePopupImage;
		}
	
	}



	public void OnClose()
	{
		this.gameObject.SetActive(false);
	}

	public void OnBuy()
	{
		UIManager.Instance.CashBuyBox("package_001",3);
		OnClose();
	}
}
