/*
 * Restores the player's saved state from ObscuredPrefs into static GameDefine fields and
 * GameDefine._playerInfo, and writes a default back for most keys that are missing so that later
 * loads find them. LoadPlayerData is a coroutine that does all its work before its single yield.
 * GameDefine.dicCharacterInfo and GameDefine.dicPetInfo must already be filled, because the figure
 * and pet strings are read and padded against them. Figures, pets, stage clears and upgrades are
 * stored as strings of digits, where a character's position stands for an ID or a field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    public PlayerData()
    {
    }

    public IEnumerator LoadPlayerData()
    {
        // The 'as' cast leaves the snapshot null if the loaded asset is missing or is not a
        // Texture.
        GameDefine._playerInfo.PlayerSnapShot = Resources.Load("UI/Textures/TopThumbnail1") as Texture;
        // Level 1 is only the fallback; a stored PlayerLv value replaces it further down.
        GameDefine._playerInfo.PlayerLevel = 1;


        if (ObscuredPrefs.HasKey("Country"))
        {
            if (ObscuredPrefs.GetInt("Country") == (int)SystemLanguage.Korean)
            {
                GameDefine.bIsKorean = true;
            } else {
                GameDefine.bIsKorean = false;
            }
        }
        else
        {
            // The device language is recorded on the first run only, so bIsKorean follows that
            // first value even if the device language changes later.
            ObscuredPrefs.SetInt("Country", (int)Application.systemLanguage);
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                GameDefine.bIsKorean = true;
            } else {
                GameDefine.bIsKorean = false;
            }
        }


        if (ObscuredPrefs.HasKey("MyTotalCoin"))
        {
        } else {
            // The coin key is only seeded here from the current PlayerGameMoney; an existing
            // stored value is left as it is.
            ObscuredPrefs.SetInt("MyTotalCoin", (int)GameDefine._playerInfo.PlayerGameMoney);
        }

        if (ObscuredPrefs.HasKey("MyFigures"))
        {
            // Each character is one figure level and its index is the figure ID; 0 means the
            // figure is not owned. For example, "102" adds figure 0 at level 1 and figure 2 at
            // level 2.
            string strMyFiguers = ObscuredPrefs.GetString("MyFigures");

            int nMyFiguercount = strMyFiguers.Length;

            for (int i = 0 ; nMyFiguercount > i ; ++i)
            {
                int nFiguerLv = int.Parse(strMyFiguers.Substring(i,1));
                if (nFiguerLv != 0)
                {
                    GameDefine._playerInfo.AddFigure(new PlayerFigure(i,nFiguerLv,0f));
                }
            }

            int nFiguercount = GameDefine.dicCharacterInfo.Count;
            // Looks up the entry whose key is Count - 1, so character keys are expected to run
            // from 0 without gaps.
            int nLastID = GameDefine.dicCharacterInfo[nFiguercount - 1].nID;
            // Pads the stored string with zeros so every character ID has a slot. If the last ID
            // is 5 and the string has 3 digits, "000" is appended to make 6.
            if(nLastID + 1 > nMyFiguercount)
            {
                for (int i = nMyFiguercount; i < nLastID + 1; i++)
                {
                    strMyFiguers += "0";
                }
                ObscuredPrefs.SetString("MyFigures", strMyFiguers);
            }
        }else{
            int nFiguercount = GameDefine.dicCharacterInfo.Count;
            int nLastID = GameDefine.dicCharacterInfo[nFiguercount - 1].nID;

            // On the first run figure 0 starts owned at level 1 and every other ID up to the last
            // one gets "0".
            string strFiguerSet = "1";

            for (int i = 1; i < nLastID + 1; i++)
            {
                strFiguerSet += "0";
            }

            ObscuredPrefs.SetString("MyFigures", strFiguerSet);

            GameDefine._playerInfo.AddFigure(new PlayerFigure(0, 1, 0f));
        }

        if (ObscuredPrefs.HasKey("MyPets"))
        {
            string strMypets = ObscuredPrefs.GetString("MyPets");

            for (int i = 0; i < strMypets.Length; i++)
            {
                // A nonzero digit marks an owned pet at that level; the level is written onto the
                // dictionary's entry for that ID before it is added to the player's list.
                if (!strMypets.Substring(i, 1).Equals("0"))
                {
                    PetInfo pPet = GameDefine.dicPetInfo[i];
                    pPet.nLevel = int.Parse(strMypets.Substring(i, 1));
                    GameDefine._playerInfo.AddPetList(pPet);
                }
            }

            foreach (int id in GameDefine.dicPetInfo.Keys)
            {
                // The string grows with each append, so each key past the current end adds one
                // slot. With length 3 and keys 3 and 4 seen in that order, it grows to 4 and then
                // to 5.
                if (id > strMypets.Length - 1)
                {
                    strMypets += "0";
                }
            }

            ObscuredPrefs.SetString("MyPets", strMypets);
            GameDefine._playerInfo.PlayerSelectPet = ObscuredPrefs.GetInt("SelectedPetID");
        }else{
            // The fresh pet string reserves 25 slots, all unowned.
            string strPets = "0000000000000000000000000";
            ObscuredPrefs.SetString("MyPets", strPets);
            GameDefine._playerInfo.PlayerSelectPet = 0;
        }

        GameDefine._playerInfo.PlayerSelectFigure =  ObscuredPrefs.GetInt("SelectedFigureID");
        GameDefine._playerInfo.PlayerLastmap = ObscuredPrefs.GetInt("LastStageNum");
        
        for( int i = 0 ; i < (int)GameDefine.StageMexCount ; i++ )
        {
            if( ObscuredPrefs.HasKey("stage_"+i.ToString()) )
            {
                string strStage = ObscuredPrefs.GetString("stage_"+i.ToString());
                GameDefine._playerInfo._StageNum[i] = strStage;

                // A stage string holds three clear digits, for normal, hard and extra-hard. For
                // example, "110" counts one normal clear and one hard clear.
                if (int.Parse(strStage.Substring(0, 1)) > 0)
                    GameDefine._playerInfo.NomalClearCount++;
                if (int.Parse(strStage.Substring(1, 1)) > 0)
                    GameDefine._playerInfo.HardClearCount++;
                if (int.Parse(strStage.Substring(2, 1)) > 0)
                    GameDefine._playerInfo.EXHardClearCount++;
            }
            else
            {
                // Stages with no saved key get an empty string, so code reading _StageNum must not
                // assume three digits are there.
                GameDefine._playerInfo._StageNum[i] = string.Empty;
            }
        }

        if (ObscuredPrefs.HasKey("PlayerLv"))
        {
            GameDefine._playerInfo.PlayerLevel = ObscuredPrefs.GetInt("PlayerLv");
        }


        if (ObscuredPrefs.HasKey("SelectCountry"))
        {
            GameDefine._playerInfo.SelectCountry = ObscuredPrefs.GetInt("SelectCountry");
        }
        else
        {
            GameDefine._playerInfo.SelectCountry = 0;
            ObscuredPrefs.SetInt("SelectCountry", GameDefine._playerInfo.SelectCountry);
        }

        if (ObscuredPrefs.HasKey("MyUpgrade"))
        {
            string strMyup = ObscuredPrefs.GetString("MyUpgrade");
            // The upgrade string is three 3-digit fields. For example, "012003001" gives defense
            // 12, critical 3 and show time 1.
            int nLv = int.Parse(strMyup.Substring(0, 3));
            GameDefine._playerInfo.PlayerDefense = nLv;
            nLv = int.Parse(strMyup.Substring(3, 3));
            GameDefine._playerInfo.PlayerCritical = nLv;
            nLv = int.Parse(strMyup.Substring(6, 3));
            GameDefine._playerInfo.PlayerShowTime = nLv;
        }
        else
        {
            ObscuredPrefs.SetString("MyUpgrade", "001001001");
            //upgrade
            GameDefine._playerInfo.PlayerDefense = 1;
            GameDefine._playerInfo.PlayerCritical = 1;
            GameDefine._playerInfo.PlayerShowTime = 1;
        }


        if (ObscuredPrefs.HasKey("BeatControl"))
        {
            GameDefine.nBeatControl = ObscuredPrefs.GetInt("BeatControl");
        }
        else
        {
            GameDefine.nBeatControl = 0;
            ObscuredPrefs.SetInt("BeatControl", GameDefine.nBeatControl);
        }

        
        if (ObscuredPrefs.HasKey("FrameCheck"))
        {
            GameDefine.nFrameCheck = ObscuredPrefs.GetInt("FrameCheck");
            // A stored 0 selects 45 fps and any other value selects 60.
            if (GameDefine.nFrameCheck == 0)
            {
                Application.targetFrameRate = 45;
            }
            else
            {
                Application.targetFrameRate = 60;
            }
        }
        else
        {
            Application.targetFrameRate = 45;
            GameDefine.nFrameCheck = 0;
            ObscuredPrefs.SetInt("FrameCheck", GameDefine.nFrameCheck);
        }


        if (ObscuredPrefs.HasKey("PlayRecOn"))
        {
            // A saved recording preference is honoured only where Everyplay reports that recording
            // is supported; otherwise it is forced off and stored as off.
            if (Everyplay.IsRecordingSupported())
            {
                GameDefine.bRecStart = ObscuredPrefs.GetBool("PlayRecOn");
            } else {
                GameDefine.bRecStart = false;
                ObscuredPrefs.SetBool("PlayRecOn", false);
            }
        } else {
            if (Everyplay.IsRecordingSupported())
            {
                GameDefine.bRecStart = false;
                ObscuredPrefs.SetBool("PlayRecOn", false);
            } else {
                GameDefine.bRecStart = false;
                ObscuredPrefs.SetBool("PlayRecOn", false);
            }
        }


        if (ObscuredPrefs.HasKey("ADTime"))
        {
            // The date is written and parsed with the current culture's default format. When the
            // stored day is not today, both ad counters reset. ADTime itself is not updated here.
            DateTime pDate = DateTime.Parse(ObscuredPrefs.GetString("ADTime"));
            DateTime pNowDate = DateTime.Now.Date;
            if (!pDate.Date.Equals(pNowDate))
            {
                ObscuredPrefs.SetInt("VungleCont", 0);
                ObscuredPrefs.SetInt("UnityADCont", 0);
            }
        }
        else
        {
            DateTime pDate = DateTime.Now;
            // On the first run the stored time is set 30 minutes ahead of now.
            pDate = pDate.AddMinutes(30);
            ObscuredPrefs.SetString("ADTime", pDate.ToString());
            ObscuredPrefs.SetInt("VungleCont", 0);
            ObscuredPrefs.SetInt("UnityADCont", 0);
        }

        //튜토리얼 진행도
        if (ObscuredPrefs.HasKey("Tutorial"))
        {
            int nStep = ObscuredPrefs.GetInt("Tutorial");
            // Saved tutorial progress snaps back to a checkpoint. Steps 0–11 become 3, steps 12–22
            // become 16, steps 23–27 become 24, and 28 or more is kept. For example, 20 resumes at
            // 16 and 5 resumes at 3.
            if (nStep < 12)
            {
                GameDefine.nTutorial = 3;
                ObscuredPrefs.SetInt("Tutorial", 3); 
            }
            else if (nStep < 16)
            {
                GameDefine.nTutorial = 16;
                ObscuredPrefs.SetInt("Tutorial", 16);
            }
            else if (nStep < 23)
            {
                GameDefine.nTutorial = 16;
                ObscuredPrefs.SetInt("Tutorial", 16); 
            }
            else if (nStep < 28)
            {
                GameDefine.nTutorial = 24;
                ObscuredPrefs.SetInt("Tutorial", 24); 
            }
            else
            {
                GameDefine.nTutorial = ObscuredPrefs.GetInt("Tutorial");
            }
        }
        else
        {
            GameDefine.nTutorial = 0;
            ObscuredPrefs.SetInt("Tutorial",0);
        }


        if (ObscuredPrefs.HasKey("LastPlayStage"))
        {
            GameDefine._playerInfo.PlayerLastPlayStage = ObscuredPrefs.GetInt("LastPlayStage");
        }
        else
        {
            GameDefine._playerInfo.PlayerLastPlayStage = 0;
            ObscuredPrefs.SetInt("LastPlayStage", 0);
        }

        if(!ObscuredPrefs.HasKey("RankRewardDate"))
        {
            // The rank reward date is seeded with a fixed starting timestamp only when no value is
            // stored.
            ObscuredPrefs.SetString("RankRewardDate", new DateTime(2015, 10, 19, 6, 0, 0).ToString());
        }

        Debug.Log("PlayerData Load End");
        // All loading has already happened before this yield, so the coroutine finishes after one
        // frame.
        yield return null;
    }

    public IEnumerator SavePlayerData()
    {
        FileStream file = new FileStream(GameDefine.GetStreamingAssetDirectoryPath() + "save.txt", FileMode.Create,
                                                         FileAccess.Write);

        BinaryWriter bw = new BinaryWriter(file);

        bw.Close();
        file.Close(); 

        yield return null;
    }
}
