/*
 * Fills one pet slot's labels, level bar and grade markers from the owned pet at _PetIndex, on
 * Start and on every OnEnable, doing nothing when the index is past the number of owned pets.
 * PetLevelup then advances only the displayed level, using the nLevel copy saved by SetPetData.
 */
using UnityEngine;

public class UIPetInfoSet : MonoBehaviour
{
	public UILabel			_PetName;
	public UILabel			_PetSkill;
	public UILabel			_PetLevel;
	public UIPelnevanBar		_PetLevelBar;
	public int				_PetIndex;
	public GameObject[]		_PetGrids;
	
	public UILabel			_SelectButtonText;
	
	public UILabel			_SelectedButtonText;
			
	private int				nLevel;

	void Start ()
	{
		if ( _PetIndex >= GameDefine._playerInfo.MyPetCount() ) return;

		SetPetData ();
	}

	void OnEnable()
    {
        if (_PetIndex >= GameDefine._playerInfo.MyPetCount()) return;

        SetPetData();
    }
	
	void SetPetData()
	{
		PetInfo info = GameDefine._playerInfo.GetMyPetDataByIndex ( _PetIndex );
		
		// 펫의 이름을 표시
		if ( _PetName )
		{

			_PetName.text = GameDefine.bIsKorean ? info.PetName : info.PetName_EN;
		}
		
		// 펫이 가진 스킬을 표시
		if ( _PetSkill )
		{
			string szSkillText = string.Empty;
			
			// 패시브냐 액티브냐
			if ( info.Passive != 0 )
			{
				Passive	passiveInfo = GameDefine.dicPassiveInfo[(byte)info.Passive];
				
				string szTemp = GameDefine.bIsKorean ? passiveInfo.szExplainPassive : passiveInfo.szExplainPassive_EN;
				// Levels start at 1, so level 1 reads element 0 of the per-level values and fills
				// the {0} slot of the explanation format.
				szSkillText = string.Format( szTemp, passiveInfo.fLevelValue[info.nLevel - 1] );
			}
			else
			{
				Drow	drowInfo = GameDefine.dicDrowInfo[info.Drow];
				
				string szTemp = GameDefine.bIsKorean ? drowInfo.szExplain : drowInfo.szExplain_EN;
				szSkillText = string.Format( szTemp, drowInfo.fLevelValue[info.nLevel-1] );
			}
			
			_PetSkill.text = szSkillText;
		}
		
		// 펫의 레벨
		if ( _PetLevel )
		{
			nLevel = info.nLevel;
			_PetLevelBar.SetVisibleBar(nLevel);
	
			_PetLevel.text = string.Format("LV {0}", nLevel.ToString());
		}
	
		// 등급
		for ( int i = 0; i < _PetGrids.Length; i++ )
		{
			// Exactly one marker shows: grade 3 activates index 2 and hides the rest; a grade
			// outside 1..length hides all.
			if ( i == info.nGrade - 1 )
				_PetGrids[i].SetActive(true);
			else
				_PetGrids[i].SetActive(false);
		}

		_SelectButtonText.text = GameDefine.GetLocalText(5001);
		_SelectedButtonText.text = GameDefine.GetLocalText(5000);
	}

    public void PetLevelup()
    {
        // Caps the shown level at 8; the pet's stored data is not changed here.
        if (nLevel >= 8)
            return;

        ++nLevel;
        _PetLevelBar.SetVisibleBar(nLevel);

        _PetLevel.text = string.Format("LV {0}", nLevel.ToString());
    }
}
