using UnityEngine;
using System.Collections;

/// <summary>
/// Lobby reactions on the scene object "WaitingRoomReaction": the camera turns to the album
/// (world map), the figure shelf or the pet shelf and back, then the matching screen is shown.
/// Nothing else opens UI_WorldMap / UI_FigureShelf / UI_PetShelf from the lobby, or brings
/// UI_WaitingRoom back when they close.
/// </summary>
public class WaitingRoomReactionController : MonoBehaviour
{
	public enum eActionType
	{
		OpenAlbum,
		CloseAlbum,
		OpenFigureShelf,
		CloseFigureShelf,
		OpenPet,
		ClosePet,
	}

	#region PUBLIC_VARIABLES
	public Light _figureLight;			// 진열대 조명
	public GameObject HideCollider;		// 피규어 진열대 터치 막기

	/* 카메라가 돌아가는 시간 */
	public float _fMoveTime = 0.5f;
	#endregion

	#region PUBLIC_METHODS
	public void StartReaction(eActionType type)
	{
		StopAllCoroutines();
		StartCoroutine(Reaction(type));
	}
	#endregion

	#region PRIVATE_METHODS
	private IEnumerator Reaction(eActionType type)
	{
		// 진열대 조명은 진열대를 보고 있는 동안만 켠다.
		if (_figureLight != null)
			_figureLight.enabled = (type == eActionType.OpenFigureShelf || type == eActionType.OpenPet);

		yield return new WaitForSeconds(_fMoveTime);

		UIManager ui = UIManager.Instance;
		switch (type)
		{
		case eActionType.OpenAlbum:
			ui.ShowUI(UIManager.eUI.UI_WorldMap);
			break;
		case eActionType.OpenFigureShelf:
			ui.ShowUI(UIManager.eUI.UI_FigureShelf);
			break;
		case eActionType.OpenPet:
			ui.ShowUI(UIManager.eUI.UI_PetShelf);
			break;
		case eActionType.CloseAlbum:
		case eActionType.CloseFigureShelf:
		case eActionType.ClosePet:
			ShowLobbyCharacter();
			ui.ShowUI(UIManager.eUI.UI_WaitingRoom);
			break;
		}
	}

	/// <summary>
	/// Picking a figure on the shelf recreates the lobby character inactive (UIFigureShelf.OnBtnSelect);
	/// it comes back when the lobby does.
	/// </summary>
	private void ShowLobbyCharacter()
	{
		GameObject character = null;
		UIWaitingRoom room = UIManager.Instance.GetUIComponent<UIWaitingRoom>();
		if (room != null)
			character = room.LobbyCharacter;
		// FindGameObjectWithTag only sees active objects; the lobby keeps its own reference.
		if (character == null)
			character = GameObject.FindGameObjectWithTag("WaitingRoomCharacter");
		if (character != null && !character.activeSelf)
			character.SetActive(true);
	}
	#endregion
}
