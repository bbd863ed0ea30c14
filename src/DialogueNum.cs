using UnityEngine;

/// <summary>
/// Set on the object handed to UIDialogue.Init / SecondInit: the two talking characters and the
/// dialogue ids of the first (Init) and the second (SecondInit) conversation.
/// </summary>
public class DialogueNum : MonoBehaviour
{
	public GameObject[] charObject;			// 대화 캐릭터 (0: 첫째, 1: 둘째)
	public int[] DialogueNumber;			// 첫 대화 ID 목록
	public int[] SecondDialogueNumber;		// 두번째 대화 ID 목록
}
