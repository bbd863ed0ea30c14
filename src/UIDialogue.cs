/*
 * Typewriter dialogue box. Init or SecondInit reads a DialogueNum's characters and dialogue ids,
 * then collapses the box for ActionDialogueBG to grow. Update shows the speaker whose name matches
 * the line's szCharID and types the line out; once the line is complete it shows the next button.
 * IndexPlus advances: past the last line, a first dialogue starts the game, while a second one
 * hides the game UI and ends the game state.
 */
using UnityEngine;
using System.Collections;

public class UIDialogue : MonoBehaviour
{
	/// <summary>
	/// Kept across Init calls when the new DialogueNum's slot is missing or null, so an earlier
	/// speaker can remain.
	/// </summary>
	public GameObject firstChar = null;
	public GameObject secondChar = null;
	public UILabel dialogueLabel;
	public Transform dialogueSpriteTrans;
	public GameObject nextBtn;
	
	private int[] _dialogueNum;
	
	/// <summary>
	/// Equals _firstIndex once the current line is fully shown, which stops Update from redrawing
	/// it.
	/// </summary>
	private int _preIndex = -1;
	
	private int _firstIndex = 0;

	private bool _bAction = false;
	private bool _bSecondDialogue = false;
	
	/// <summary>
	/// Characters revealed per second.
	/// </summary>
	private float textSpeed = 80.0f;
	private float timeStart;
	
	public void Init(GameObject go)
	{
		_firstIndex = 0;
		_preIndex = -1;
		
		int nCount = go.GetComponent<DialogueNum>().charObject.Length;
		if(nCount >= 1)
		{
			if(go.GetComponent<DialogueNum>().charObject[0] != null)
				firstChar = go.GetComponent<DialogueNum>().charObject[0];
		}
		
		if(nCount >= 2)
		{
			if(go.GetComponent<DialogueNum>().charObject[1] != null)
				secondChar = go.GetComponent<DialogueNum>().charObject[1];
		}
		
		// 255 card disable
		if(firstChar != null)
			firstChar.SetActive(false);
		if(secondChar != null)
			secondChar.SetActive(false);
		
		_dialogueNum = new int[go.GetComponent<DialogueNum>().DialogueNumber.Length];
	    for(int i = 0; i < _dialogueNum.Length; i++)
			_dialogueNum[i] = go.GetComponent<DialogueNum>().DialogueNumber[i];
	    
		_bAction = false;
		_bSecondDialogue = false;
		// The box starts almost flat in y, and ActionDialogueBG scales it to full size before
		// typing begins.
		dialogueSpriteTrans.localScale = new Vector3(1, 0.01f, 1);
	    nextBtn.SetActive(false);
	    StartCoroutine("ActionDialogueBG");
	}
	
	public void SecondInit(GameObject go)
	{
		_firstIndex = 0;
		_preIndex = -1;
		
		int nCount = go.GetComponent<DialogueNum>().charObject.Length;
		if(nCount >= 1)
		{
			if(go.GetComponent<DialogueNum>().charObject[0] != null)
				firstChar = go.GetComponent<DialogueNum>().charObject[0];
		}
		
		if(nCount >= 2)
		{
			if(go.GetComponent<DialogueNum>().charObject[1] != null)
				secondChar = go.GetComponent<DialogueNum>().charObject[1];
		}
		
		// 255 card disable
		if(firstChar != null)
			firstChar.SetActive(false);
		if(secondChar != null)
			secondChar.SetActive(false);
		
		_dialogueNum = new int[go.GetComponent<DialogueNum>().SecondDialogueNumber.Length];
	    for(int i = 0; i < _dialogueNum.Length; i++)
			_dialogueNum[i] = go.GetComponent<DialogueNum>().SecondDialogueNumber[i];
	    
		_bAction = false;
		_bSecondDialogue = true;
		dialogueSpriteTrans.localScale = new Vector3(1, 0.01f, 1);
	    nextBtn.SetActive(false);
	    StartCoroutine("ActionDialogueBG");
	}

	void Update()
	{
		if(_bAction)
		{
			if(_firstIndex != _preIndex)
			{
				if(firstChar != null)
					firstChar.name = firstChar.name.Replace("(UnityEngine.GameObject)", string.Empty);
				if (secondChar != null) 
				{
					secondChar.name = secondChar.name.Replace("(UnityEngine.GameObject)", string.Empty);	
				}
				
				if (_bSecondDialogue)
				{
					if (firstChar != null && string.Compare(GameDefine.dicDialogueInfo[_dialogueNum[_firstIndex]].szCharID,firstChar.name) == 0)
					{
						if (firstChar != null) 
						{
							firstChar.SetActive(true);
						}
					}
					if (secondChar != null)
					{
						if (string.CompareOrdinal(GameDefine.dicDialogueInfo[_dialogueNum[_firstIndex]].szCharID, secondChar.name) ==0)
						{
							if (secondChar != null) 
							{
								secondChar.SetActive(true);
							}
						}
					}
				}
				else
				{
					if (firstChar != null && string.Compare(GameDefine.dicDialogueInfo[_dialogueNum[_firstIndex]].szCharID,firstChar.name) == 0)
					{
						if (firstChar != null) 
						{
							firstChar.SetActive(true);
						}
					}
					if (secondChar != null)
					{
						if (string.CompareOrdinal(GameDefine.dicDialogueInfo[_dialogueNum[_firstIndex]].szCharID, secondChar.name) ==0)
						{
							if (secondChar != null) 
							{
								secondChar.SetActive(true);
							}
						}
					}
				}
				
				
				string a_Dialogue = GameDefine.dicDialogueInfo[_dialogueNum[_firstIndex]].dialogue;
				// With textSpeed 80, 0.25 s after timeStart shows 20 characters; a 30-character
				// line finishes once the count reaches 31, at about 0.39 s.
				int nCharCount = (int)((Time.time - timeStart) * textSpeed);
				if(nCharCount <= a_Dialogue.Length)
				{
					dialogueLabel.text = a_Dialogue.Substring(0, nCharCount);
				}
				else
				{
					// Latching _preIndex here means the next button appears once per line.
					dialogueLabel.text = a_Dialogue;
					_preIndex = _firstIndex;
					nextBtn.SetActive(true);
				}
			}
		}
	}
	
	IEnumerator ActionDialogueBG()
	{
		float ftime = 0.5f;
		float t = 0;
		
		// t advances by deltaTime/0.5, so the loop runs about half a second, lerping from the
		// current scale each frame.
		for(t=0; t<1.0f;t+=Time.deltaTime/ftime)
		{
			dialogueSpriteTrans.localScale = Vector3.Lerp(dialogueSpriteTrans.transform.localScale, Vector3.one, t);
			yield return null;
		}
		
		_bAction = true;
		
		// Typing is timed from here, so text starts only after the box has grown.
		timeStart = Time.time;
	}
	
	public void IndexPlus()
	{
		// timeStart is reset so the new line types out from its first character.
		_firstIndex++;
		timeStart = Time.time;
	    nextBtn.SetActive(false);
		
		// 255Card disable
		if(firstChar != null)
			firstChar.SetActive(false);
		if(secondChar != null)
			secondChar.SetActive(false);
		
		
		if(_bSecondDialogue)
		{
			if(_firstIndex >= _dialogueNum.Length)
			{
				UIManager.Instance.HideUI(UIManager.eUI.UI_Game);
				dialogueLabel.text = string.Empty;
				// Setting both indices to -1 keeps them equal, so Update does not index the list
				// again.
				_firstIndex = -1;
				_preIndex = -1;
				
				GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameManager>().GameState = eGameState.End;
			}
		}
		else
		{
			if(_firstIndex >= _dialogueNum.Length)
			{
				dialogueLabel.text = string.Empty;
				// Rewinds to the first line before UIGame.GameStart is called.
				_firstIndex = 0;
				_preIndex = -1;
				
				UIManager.Instance.GetUIComponent<UIGame>().GameStart();
			}
		}
	}
}
