/*
 * Drives one stage button on the world map. Awake derives the stage index from the object's name
 * and shows the button locked. StageSetting later reads the player's saved record and stage data
 * for that index, and either unlocks the button with no stars or shows the stars of the highest
 * difficulty that has any. Only an unlocked button has its collider on, so only then does a tap
 * pass the index to the world map's stage popup.
 */
using UnityEngine;

public class UIStageItem : MonoBehaviour 
{
    public GameObject _Disable_Stage;
    public GameObject _Enable_Stage;
    public GameObject[] _Stage_Star;

    public int _nStageID;

    private void Awake()
    {
        // The index is everything after the first five characters of the object name, minus one,
        // so a name whose tail is "12" yields 11. A tail that is not a number makes int.Parse
        // throw.
        _nStageID = int.Parse(name.Substring(5)) - 1;
        
        SetDisableStage();              
    }

    // NGUI sends the tap only while the collider is on (SetEnableStage).
    private void OnClick()
    {
        UIManager.Instance.GetUIComponent<UIWorldMap>().OnClickStagePopup(_nStageID);
    }

    public void StageSetting()
    {
        string StageInfo = (string)GameDefine._playerInfo._StageNum[_nStageID];

        // Resetting first hides all three stars, so SetEnableStage only has to switch on the stars
        // it uses.
        SetDisableStage();

        if (StageInfo.Equals(string.Empty))
        {
            if (_nStageID == 0)             
            {
                SetEnableStage(0, 0);
            }
            else
            {
                SetEnableStage(0, 0);
            }
        }
        else
        {
            // Difficulties are checked from the top down. For example, EXHardStarCont 0,
            // HardStarCont 2 and NomalStarCont 3 give two stars with the level-1 sprite.
            StageInfoData StageData = GameDefine.GetStageData(_nStageID);
            if (StageData.EXHardStarCont != 0)
            {
                SetEnableStage(StageData.EXHardStarCont, 2);
            }
            else if (StageData.HardStarCont != 0)
            {
                SetEnableStage(StageData.HardStarCont, 1);
            }
            else
            {
                SetEnableStage(StageData.NomalStarCont, 0);
            }
        }
    }

    private void SetDisableStage()
    {
        collider.enabled = false;
        _Disable_Stage.SetActive(true);
        _Enable_Stage.SetActive(false);

        // Assumes _Stage_Star holds at least three entries.
        for (int Index = 0; Index < 3; ++Index)
        {
            _Stage_Star[Index].SetActive(false);
        }
    }

    private void SetEnableStage(int nStarNum, int nStageLevel)
    {
        _Disable_Stage.SetActive(false);
        _Enable_Stage.SetActive(true);
        collider.enabled = true;
        
        // nStarNum must not exceed the length of _Stage_Star. Stars past nStarNum keep whatever
        // state they already had, which after StageSetting is hidden.
        if (nStarNum == 0)
        {
            for (int Index = 0; Index < 3; ++Index)
            {
                _Stage_Star[Index].SetActive(false);
            }
        }
        else
        {
            string strSpriteName = string.Empty;
            if (nStageLevel == 0)
            {
                strSpriteName = "hon_w_20";
            }
            else if (nStageLevel == 1)
            {
                strSpriteName = "hon_w_22";
            }
            else
            {
                strSpriteName = "hon_w_04";
            }
            for (int Index = 0; Index < nStarNum; ++Index)
            {
                _Stage_Star[Index].GetComponent<UISprite>().spriteName = strSpriteName;
                _Stage_Star[Index].SetActive(true);
            }
        }
    }
}
