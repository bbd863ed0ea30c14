/*
 * Downloads the game's patch data and fills the static tables in GameDefine from XML, updating an
 * Intro component's loading bar, label and error popup along the way. DBLoadStart runs everything
 * in a fixed order. PatchFileDown reads the patch list from the server, PatchLoad fetches five
 * asset bundles into GameDefine, and the Init coroutines then parse tables out of the downloaded
 * GameTableAsset bundle. Each Init first runs ReadXml, LocalReadXml or wwwReadXml, which leave the
 * parsed "Class" elements in the shared _nodeList field, and then walks that field, so the readers
 * must run one after another and never overlap. A failed patch list or bundle download shows an
 * error popup and stops every coroutine on this component, which ends the load.
 */
using System.IO;
using System.Xml;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Expects an Intro component on the same GameObject. DBLoadStart starts all its nested coroutines
/// on this component, so a StopAllCoroutines call from any of them ends the whole chain at once.
/// </summary>
public class DBLoader : MonoBehaviour
{
    /// <summary>
    /// Base address prefixes for server files. File names are appended directly, so each prefix
    /// must end with the path separator. Android and the Windows editor use AndroidUrl; iPhone and
    /// the macOS editor use IOSUrl.
    /// </summary>
    public string AndroidUrl;
    /// <summary>
    /// Any platform other than those four gets an empty base, so its requests go to the bare file
    /// name.
    /// </summary>
    public string IOSUrl;


    // Use this for initialization

    void Awake()
    {
        // Cached here because almost every coroutine below writes to the Intro's loading bar,
        // label or popup. Without an Intro on this GameObject, those accesses throw.
        _csIntro = GetComponent<Intro>();
    }

    /// <summary>
    /// Scratch result shared by all readers. Each ReadXml, LocalReadXml or wwwReadXml call replaces
    /// it with the "Class" elements of the file just parsed, and the caller walks it right after
    /// the read finishes. A second reader running at the same time would replace the list under a
    /// loop in progress.
    /// </summary>
    XmlNodeList _nodeList = null;
    XmlNodeList _temp = null;

    /// <summary>
    /// Entries from PatchFiles.xml in file order. PatchLoad reads them by position (0 sound
    /// effects, 1 stage music, 2 scenes, 3 nonstop notes, 4 game table), so the file must list at
    /// least five rows in that order. PatchFileDown builds the list and PatchLoad empties it at its
    /// end.
    /// </summary>
    List<PathItem> _PatchList = null;

    private Intro _csIntro;

    /// <summary>
    /// Runs the whole load. If neither bRestartGame nor bDBLoader is set, it patches and then
    /// parses every table; afterwards it sets bDBLoader, so later calls skip straight to the flag.
    /// Coroutines are started by method-name string, so Unity looks them up at run time, and a
    /// renamed method only fails when its line is reached.
    /// </summary>
    public IEnumerator DBLoadStart()
    {
        // bRestartGame skips all loading even on a first call, and bDBLoader is still set to true
        // below.
        if (!GameDefine.bRestartGame && !GameDefine.bDBLoader)
        {
            // Must finish before PatchLoad, which indexes the _PatchList built here.
            yield return StartCoroutine("PatchFileDown");

            // Must finish before any ReadXml-based step, since ReadXml loads its text from
            // GameDefine.GameTableAsset, which this step sets.
            yield return StartCoroutine("PatchLoad");

            _csIntro._LoadingLabel.text = "Scenes Setting..";

            yield return StartCoroutine("InitCharacterInfo");
            // Seventeen of the table steps are followed by SetLoadValue(5.0f); InitDialogueInfo
            // and the last five steps are not.
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitSkillInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitStageMissionInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitDefenseInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitCriticalInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitFigureTypeInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitPassiveInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitUserLevelInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitDialogueInfo");

            yield return StartCoroutine("InitStageInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitStageInfoData");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitPetInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitTrophyData");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitTipData");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitDrowInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitFigureCostInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitBonusTimeInfo");
            _csIntro.SetLoadValue(5.0f);

            yield return StartCoroutine("InitDrowObjectData");
            _csIntro.SetLoadValue(5.0f);

            // These five steps report no load value. InitQuestData loads saved quest results
            // before its table, and InitNonstop reads from the server rather than from the bundle.
            yield return StartCoroutine("InitPetCoinGacha");
            yield return StartCoroutine("InitPetCashGacha");
            yield return StartCoroutine("InitPet100CashGacha");
            yield return StartCoroutine("InitQuestData");
            yield return StartCoroutine("InitNonstop");
        }

        // When DBLoadStart itself runs on this component, a failed download's StopAllCoroutines
        // ends it before this point. bDBLoader then stays false, so a later call retries the full
        // load.
        GameDefine.bDBLoader = true;

        yield return null;
    }

    /// <summary>
    /// Loads the named TextAsset from the downloaded game-table bundle, parses it and keeps every
    /// "Class" element in _nodeList. It only works after PatchLoad has set
    /// GameDefine.GameTableAsset. A name missing from the bundle gives a null asset, and reading
    /// its text throws. The single yield makes the waiting caller resume on a later frame.
    /// </summary>
    public IEnumerator ReadXml(string xmlName)
    {
        TextAsset strXmlFile = (TextAsset)GameDefine.GameTableAsset.Load(xmlName);

        XmlDocument xmlDocVersion = new XmlDocument();
        xmlDocVersion.LoadXml(strXmlFile.text);
        // GetElementsByTagName matches "Class" at any depth and in document order, so row i of a
        // table file is _nodeList[i].
        _nodeList = xmlDocVersion.GetElementsByTagName("Class");
        yield return null;
    }

    /// <summary>
    /// Same as ReadXml, but reads from a GameTable folder under Resources, so it needs no download.
    /// Only InitLoacalString uses it.
    /// </summary>
    public IEnumerator LocalReadXml(string xmlName)
    {
        TextAsset strXmlFile = (TextAsset)Resources.Load("GameTable/" + xmlName);

        XmlDocument xmlDocVersion = new XmlDocument();
        xmlDocVersion.LoadXml(strXmlFile.text);
        _nodeList = xmlDocVersion.GetElementsByTagName("Class");
        yield return null;
    }

    /// <summary>
    /// Fetches an XML file from the platform's server base. On success, _nodeList holds that file's
    /// "Class" elements; otherwise _nodeList keeps whatever the previous reader left. Used for the
    /// patch list and the nonstop table.
    /// </summary>
    public IEnumerator wwwReadXml(string xmlName)
    {
        string URL = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            URL = AndroidUrl;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            URL = IOSUrl;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            URL = AndroidUrl;
        }

        // The number of seconds since 1970, as text, becomes a query string that differs on each
        // call, so an HTTP cache along the way won't return an earlier copy. TotalSeconds is a
        // double, so the text usually includes a fractional part.
        System.DateTime now = System.DateTime.Now.ToLocalTime();
        System.TimeSpan span = now - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
        string timestamp = span.TotalSeconds.ToString();

        // The file name comes before the query, for example the base, then "nonstop.xml?", then
        // the seconds count.
        string strXmlFile = URL + xmlName + "?" + timestamp;

        XmlDocument xmlDocVersion = new XmlDocument();
        WWW file = new WWW(strXmlFile);
        // Yielding the WWW object suspends this coroutine until the request completes or fails.
        yield return file;
        if (file.error == null)
        {
            // LoadXml throws XmlException on malformed text. Only a network error takes the popup
            // path below.
            xmlDocVersion.LoadXml(file.text);
            _nodeList = xmlDocVersion.GetElementsByTagName("Class");
        }
        else
        {
            // The patch list and the nonstop table are required, so unlike the event popup, this
            // failure ends the load.
            _csIntro.OpenErrorPopup("Patch File Load Fail");
            // 로딩을 여기서 멈춘다 (이 파일을 기다리는 코루틴도 함께).
            StopAllCoroutines();
            yield break;
        }

        yield return null;
    }

    /// <summary>
    /// Reads PatchFiles.xml from the server into _PatchList, one entry per "Class" row with its
    /// Name and integer Version, then optionally loads the event popup. A missing Name or Version
    /// child, or a Version that isn't an integer, throws and ends this coroutine.
    /// </summary>
    IEnumerator PatchFileDown()
    {
        //PatchFile.xml
        yield return StartCoroutine(wwwReadXml("PatchFiles.xml"));

        // A new list on each run, so a second run doesn't append to old entries.
        _PatchList = new List<PathItem>();

        // An empty PatchFiles.xml leaves _PatchList empty, and PatchLoad then throws when it reads
        // entry 0.
        for (int i = 0; i < _nodeList.Count; i++)
        {
            XmlNode nodeInfo = _nodeList[i];
            var Item = new PathItem();
            Item.FileName = nodeInfo.SelectSingleNode("Name").InnerText;
            Item.Version = int.Parse(nodeInfo.SelectSingleNode("Version").InnerText);
            _PatchList.Add(Item);
        }

        // The popup step runs only while bPackageItemView is set, and that step may clear it. None
        // of its failures stop the load.
        if (GameDefine.bPackageItemView)
        {
            yield return StartCoroutine(LoadEventPopup());
        }
    }

    /// <summary>
    /// Downloads EventPopup.xml. When the current local time lies within its StartDay..EndDay
    /// window, it downloads the named image and stores it as a sprite in
    /// GameDefine._PackagePopupImage. Here the root element itself holds the StartDay, EndDay, ko
    /// and en children, unlike the patch files, which use "Class" rows. Every failure path turns
    /// bPackageItemView off instead of stopping the load.
    /// </summary>
    IEnumerator LoadEventPopup()
    {
        string URL = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            URL = AndroidUrl;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            URL = IOSUrl;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            URL = AndroidUrl;
        }

        System.DateTime now = System.DateTime.Now.ToLocalTime();
        System.TimeSpan span = now - new System.DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();
        string timestamp = span.TotalSeconds.ToString();

        string strXmlFile = URL + "EventPopup.xml" + "?" + timestamp;

        XmlDocument xmlDocVersion = new XmlDocument();
        WWW file = new WWW(strXmlFile);
        yield return file;
        if (file.error == null)
        {
            xmlDocVersion.LoadXml(file.text);
            XmlNode nodeInfo = xmlDocVersion.DocumentElement;

            System.DateTime TodayDate = System.DateTime.Now.ToLocalTime();
            // DateTime.Parse reads the text using the device's current culture, so the dates in
            // the file must be in a form that culture accepts; any other form throws
            // FormatException.
            System.DateTime StartDay = System.DateTime.Parse(nodeInfo.SelectSingleNode("StartDay").InnerText);
            System.DateTime EndDay = System.DateTime.Parse(nodeInfo.SelectSingleNode("EndDay").InnerText);

            // Start is inclusive and end exclusive: a time exactly equal to StartDay shows the
            // popup, and one equal to EndDay hides it.
            if (TodayDate.CompareTo(StartDay) >= 0 && TodayDate.CompareTo(EndDay) < 0)
            {
                string ImageName = string.Empty;

                // bIsKorean picks the ko image name; otherwise the en name is used.
                if (GameDefine.bIsKorean)
                {
                    ImageName = nodeInfo.SelectSingleNode("ko").InnerText;
                }
                else
                {
                    ImageName = nodeInfo.SelectSingleNode("en").InnerText;
                }

                // The image is requested from the same base with the same timestamp query as the
                // XML.
                strXmlFile = URL + ImageName + "?" + timestamp;

                WWW Image = new WWW(strXmlFile);

                yield return Image;

                // A failed image download only hides the popup and leaves _PackagePopupImage as it
                // was.
                if (Image.error != null)
                {
                    GameDefine.bPackageItemView = false;
                    yield break;
                }

                Texture2D wwwImage = Image.texture;
                // Copies the downloaded image into a new texture of the same size without mipmaps.
                // It then destroys the texture the WWW produced and disposes the request, so only
                // temImage remains.
                Texture2D temImage = new Texture2D(wwwImage.width, wwwImage.height, TextureFormat.DXT1, false);
                Image.LoadImageIntoTexture(temImage);
                Destroy(wwwImage);
                Image.Dispose(); Image = null;

                // The sprite covers the whole texture, with its pivot at the centre and 100 pixels
                // per world unit.
                GameDefine._PackagePopupImage = Sprite.Create(temImage, new Rect(0, 0, temImage.width, temImage.height), new Vector2(0.5f, 0.5f), 100.0f);
            }
            else
            {
                // Outside the date window, the popup is turned off without fetching the image.
                GameDefine.bPackageItemView = false;
            }
        }
        else
        {
            // An unreachable EventPopup.xml also just hides the popup.
            GameDefine.bPackageItemView = false;
            yield break;
        }

        yield return null;
    }

    /// <summary>
    /// Fetches the five asset bundles listed in _PatchList through Unity's versioned cache and
    /// stores each in a GameDefine field. The order is sound effects, stage music, nonstop notes,
    /// game table, then scenes. Each block resets the loading bar to zero, sets a label counting n
    /// of 5, and copies the request's progress into the bar every frame. Any failed bundle opens
    /// the error popup and stops every coroutine on this component, so later bundles and all table
    /// parsing are skipped.
    /// </summary>
    IEnumerator PatchLoad()
    {
        string URL = string.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            URL = AndroidUrl;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            URL = IOSUrl;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            URL = AndroidUrl;
        }

        // Before each bundle, the code waits for Caching.ready, because the cache calls that
        // follow need an initialised cache.
        string path = string.Empty;

        //# sfx 사운드 패치
        while (!Caching.ready)
            yield return null;

        // The version goes into the URL as a query and also serves as the cache version, and
        // spaces in the file name become %20. For a file named "Sfx Pack" at version 3, the path
        // ends in "Sfx%20Pack?3".
        path = URL + _PatchList[0].FileName + "?" + _PatchList[0].Version.ToString();
        path = path.Replace(" ", "%20");

        // When this path and version are already cached, MarkAsUsed refreshes the cache entry's
        // last-used time. A false return is only logged, and the load goes on.
        if (Caching.IsVersionCached(path, _PatchList[0].Version))
        {
            if (!Caching.MarkAsUsed(path, _PatchList[0].Version))
            {
                Debug.LogError("MarkAsUsed Error : " + path + " ver : " + _PatchList[0].Version);
            }
        }

        _csIntro._LoadingBar.value = 0.0f;
        _csIntro._LoadingLabel.text = "SFXSound DownLoading..(1/5)";
        // LoadFromCacheOrDownload reads the bundle from disk when that version is cached;
        // otherwise it downloads and caches it. The using block disposes the request once the
        // bundle has been taken from it.
        using (WWW www = WWW.LoadFromCacheOrDownload(path, _PatchList[0].Version))
        {
            Debug.Log("<> SFXSound Down");
            while (!www.isDone)
            {
                // progress runs from 0 to 1, so the bar fills once per bundle and restarts at zero
                // for the next one.
                _csIntro._LoadingBar.value = www.progress;
                yield return null;
            }

            if (www.error != null)
            {
                _csIntro.OpenErrorPopup("SFXSound Down Fail");
                Debug.Log("WWW download:" + www.error);
                StopAllCoroutines();
                yield break;
            }

            // GameDefine keeps the bundle reference after the request is disposed.
            GameDefine.SFXSoundAsset = www.assetBundle;

            Debug.Log("==> SFXSound Save");
        }

        //# 스테이지 사운드 패치
        while (!Caching.ready)
            yield return null;

        path = URL + _PatchList[1].FileName + "?" + _PatchList[1].Version.ToString();
        path = path.Replace(" ", "%20");

        if (Caching.IsVersionCached(path, _PatchList[1].Version))
        {
            if (!Caching.MarkAsUsed(path, _PatchList[1].Version))
            {
                Debug.LogError("MarkAsUsed Error : " + path + " ver : " + _PatchList[1].Version);
            }
        }

        _csIntro._LoadingBar.value = 0.0f;
        _csIntro._LoadingLabel.text = "StageBGM DownLoading..(2/5)";
        using (WWW www = WWW.LoadFromCacheOrDownload(path, _PatchList[1].Version))
        {
            Debug.Log("<> StageBGM Down");
            while (!www.isDone)
            {
                _csIntro._LoadingBar.value = www.progress;
                yield return null;
            }

            if (www.error != null)
            {
                _csIntro.OpenErrorPopup("StageBGM Down Fail");
                Debug.Log("WWW download:" + www.error);
                StopAllCoroutines();
                yield break;
            }

            GameDefine.SoundAsset = www.assetBundle;

            Debug.Log("==> StageBGM Save");
        }

        //# Nonstop 노트 패치
        while (!Caching.ready)
            yield return null;

        // List positions don't follow the n/5 label order: entry 3 comes third, entry 4 fourth and
        // entry 2 last.
        path = URL + _PatchList[3].FileName + "?" + _PatchList[3].Version.ToString();
        path = path.Replace(" ", "%20");

        if (Caching.IsVersionCached(path, _PatchList[3].Version))
        {
            if (!Caching.MarkAsUsed(path, _PatchList[3].Version))
            {
                Debug.LogError("MarkAsUsed Error : " + path + " ver : " + _PatchList[3].Version);
            }
        }

        _csIntro._LoadingBar.value = 0.0f;
        _csIntro._LoadingLabel.text = "NonstopNote DownLoading..(3/5)";
        using (WWW www = WWW.LoadFromCacheOrDownload(path, _PatchList[3].Version))
        {
            Debug.Log("<> NonstopNote Down");
            while (!www.isDone)
            {
                _csIntro._LoadingBar.value = www.progress;
                yield return null;
            }

            if (www.error != null)
            {
                _csIntro.OpenErrorPopup("NonstopNote Down Fail");
                Debug.Log("WWW download:" + www.error);
                StopAllCoroutines();
                yield break;
            }

            GameDefine.NonstopNoteAsset = www.assetBundle;

            Debug.Log("==> NonstopNote Save");
        }

        //# 게임테이블 패치
        while (!Caching.ready)
            yield return null;

        // ReadXml loads every table from this bundle, so all the ReadXml-based Init steps depend
        // on this block succeeding.
        path = URL + _PatchList[4].FileName + "?" + _PatchList[4].Version.ToString();
        path = path.Replace(" ", "%20");

        if (Caching.IsVersionCached(path, _PatchList[4].Version))
        {
            if (!Caching.MarkAsUsed(path, _PatchList[4].Version))
            {
                Debug.LogError("MarkAsUsed Error : " + path + " ver : " + _PatchList[4].Version);
            }
        }

        _csIntro._LoadingBar.value = 0.0f;
        _csIntro._LoadingLabel.text = "GameTable DownLoading..(4/5)";
        using (WWW www = WWW.LoadFromCacheOrDownload(path, _PatchList[4].Version))
        {
            Debug.Log("<> GameTable Down");
            while (!www.isDone)
            {
                _csIntro._LoadingBar.value = www.progress;
                yield return null;
            }

            if (www.error != null)
            {
                _csIntro.OpenErrorPopup("GameTable Down Fail");
                Debug.Log("WWW download:" + www.error);
                StopAllCoroutines();
                yield break;
            }

            GameDefine.GameTableAsset = www.assetBundle;

            Debug.Log("==> GameTable Save");
        }

        //# 씬 에셋패치
        while (!Caching.ready)
            yield return null;

        // Scenes use entry 2 but are fetched last, under the 5/5 label.
        path = URL + _PatchList[2].FileName + "?" + _PatchList[2].Version.ToString();
        path = path.Replace(" ", "%20");

        if (Caching.IsVersionCached(path, _PatchList[2].Version))
        {
            if (!Caching.MarkAsUsed(path, _PatchList[2].Version))
            {
                Debug.LogError("MarkAsUsed Error : " + path + " ver : " + _PatchList[2].Version);
            }
        }

        _csIntro._LoadingBar.value = 0.0f;
        _csIntro._LoadingLabel.text = "ScenesAsset DownLoading..(5/5)";
        using (WWW www = WWW.LoadFromCacheOrDownload(path, _PatchList[2].Version))
        {
            Debug.Log("<> ScenesAsset Down");
            while (!www.isDone)
            {
                _csIntro._LoadingBar.value = www.progress;
                yield return null;
            }

            if (www.error != null)
            {
                _csIntro.OpenErrorPopup("ScenesAsset Down Fail");
                Debug.Log("WWW download:" + www.error);
                StopAllCoroutines();
                yield break;
            }

            GameDefine.ScenesAsset = www.assetBundle;
            // LoadAll loads every asset in the scenes bundle right away, while the label still
            // shows the scenes download.
            GameDefine.ScenesAsset.LoadAll();

            Debug.Log("==> ScenesAsset Save");
        }

        // The list is only needed while the bundles are fetched. A later PatchLoad needs
        // PatchFileDown to run again first.
        _PatchList.Clear();

        yield return null;
    }

    /// <summary>
    /// Parses the Character table into FigureInfo entries in GameDefine.dicCharacterInfo. Unlike
    /// the other tables, entries are keyed by the row's position i rather than by the ID column, so
    /// the first row is key 0 whatever its ID. Every listed child must exist: SelectSingleNode
    /// returns null for a missing one, and reading InnerText then throws.
    /// </summary>
    IEnumerator InitCharacterInfo()
    {
        Debug.Log("InitCharacterInfo start");

        yield return StartCoroutine(ReadXml("Character"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            FigureInfo figureInfo = new FigureInfo();

            figureInfo.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            figureInfo.szCharName = nodeInfo.SelectSingleNode("Name").InnerText;
            figureInfo.szCharName_EN = nodeInfo.SelectSingleNode("Name_EN").InnerText;
            figureInfo.szCharPrefabName = nodeInfo.SelectSingleNode("CharName").InnerText;
            // Convert.ToByte throws OverflowException for values outside 0..255, so Type, Grade,
            // Level, Defensive, Critical and PassiveA must fit in a byte. Cost uses byte.Parse and
            // has the same range.
            figureInfo.byType = System.Convert.ToByte(nodeInfo.SelectSingleNode("Type").InnerText);
            figureInfo.byGrade = System.Convert.ToByte(nodeInfo.SelectSingleNode("Grade").InnerText);
            figureInfo.byLevel = System.Convert.ToByte(nodeInfo.SelectSingleNode("Level").InnerText);
            figureInfo.byCost = byte.Parse(nodeInfo.SelectSingleNode("Cost").InnerText);
            figureInfo.byDefensive = System.Convert.ToByte(nodeInfo.SelectSingleNode("Defensive").InnerText);
            figureInfo.byCritical = System.Convert.ToByte(nodeInfo.SelectSingleNode("Critical").InnerText);
            figureInfo.byPassiveA = System.Convert.ToByte(nodeInfo.SelectSingleNode("PassiveA").InnerText);
            figureInfo.szSkillScript = nodeInfo.SelectSingleNode("DJskill_script").InnerText;
            figureInfo.szSkillScript_EN = nodeInfo.SelectSingleNode("DJskill_script_EN").InnerText;
            figureInfo.szIntroScript = nodeInfo.SelectSingleNode("DJintro_script").InnerText;
            figureInfo.szIntroScript_EN = nodeInfo.SelectSingleNode("DJintro_script_EN").InnerText;
            figureInfo.szFullLevelGift = nodeInfo.SelectSingleNode("full_Level_gift").InnerText;
            figureInfo.szFullLevelImage = nodeInfo.SelectSingleNode("full_Level_image").InnerText;
            figureInfo.nSaleCost = System.Convert.ToInt32(nodeInfo.SelectSingleNode("sale_cost").InnerText);
            string saleType = nodeInfo.SelectSingleNode("sale_type").InnerText;
            // The sale type text is matched case-sensitively: "coin" gives 1, "cash" gives 2, and
            // any other text, including an empty one or "Coin", gives 0.
            if (saleType.Equals("coin"))
            {
                figureInfo.bySaleType = 1;
            }
            else if (saleType.Equals("cash"))
            {
                figureInfo.bySaleType = 2;
            }
            else
            {
                figureInfo.bySaleType = 0;
            }
            figureInfo.szLockText_KR = nodeInfo.SelectSingleNode("Lock_script_KR").InnerText;
            figureInfo.szLockText_EN = nodeInfo.SelectSingleNode("Lock_script_EN").InnerText;
            figureInfo.szLockType = nodeInfo.SelectSingleNode("Lock_type").InnerText;
            figureInfo.nLockCount = int.Parse(nodeInfo.SelectSingleNode("Lock_count").InnerText);

            // The guard compares the new FigureInfo with the existing values using FigureInfo's
            // own equality, not with key i.
            if (!GameDefine.dicCharacterInfo.ContainsValue(figureInfo))
            {
                GameDefine.dicCharacterInfo.Add(i, figureInfo);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Parses the Skill table into dicSkillInfo, keyed by ID. The fifteen condition columns are
    /// packed into bySkillCondition in a fixed order, so any code reading the array by index
    /// depends on this order.
    /// </summary>
    IEnumerator InitSkillInfo()
    {
        Debug.Log("InitSkillInfo start");

        yield return StartCoroutine(ReadXml("Skill"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            Skill skill = new Skill();

            skill.bySkillCondition = new byte[15];

            skill.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            skill.szSkillMaterial = nodeInfo.SelectSingleNode("SKillMaterial").InnerText;
            // Convert.ToSingle follows the current culture's number format, so the decimal
            // separator expected here depends on the device locale.
            skill.fPosY = System.Convert.ToSingle(nodeInfo.SelectSingleNode("PositionY").InnerText);
            skill.bySkillCondition[0] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Jump").InnerText);
            skill.bySkillCondition[1] = System.Convert.ToByte(nodeInfo.SelectSingleNode("JumpAttack").InnerText);
            skill.bySkillCondition[2] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Hit").InnerText);
            skill.bySkillCondition[3] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Attack1").InnerText);
            skill.bySkillCondition[4] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Attack2").InnerText);
            skill.bySkillCondition[5] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Attack3").InnerText);
            skill.bySkillCondition[6] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Attack4").InnerText);
            skill.bySkillCondition[7] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Critical").InnerText);
            skill.bySkillCondition[8] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Perfect").InnerText);
            skill.bySkillCondition[9] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Cool").InnerText);
            skill.bySkillCondition[10] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Good").InnerText);
            skill.bySkillCondition[11] = System.Convert.ToByte(nodeInfo.SelectSingleNode("NotAttack").InnerText);
            skill.bySkillCondition[12] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Damage").InnerText);
            skill.bySkillCondition[13] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Item").InnerText);
            skill.bySkillCondition[14] = System.Convert.ToByte(nodeInfo.SelectSingleNode("Death").InnerText);

            skill.szScript = nodeInfo.SelectSingleNode("Script").InnerText;

            // A row whose ID is already present is skipped, so the first row with a given ID wins
            // and existing entries are never replaced. The other table loaders use the same guard.
            if (!GameDefine.dicSkillInfo.ContainsKey(skill.nID))
            {
                GameDefine.dicSkillInfo.Add(skill.nID, skill);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Parses the Mission table into dicStageMissionInfo, keyed by ID. The English text comes from
    /// the string_EN column and the target number from count.
    /// </summary>
    IEnumerator InitStageMissionInfo()
    {
        Debug.Log("InitStageMissionInfo start");

        yield return StartCoroutine(ReadXml("Mission"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            StageMission stageMission = new StageMission();

            stageMission.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            stageMission.missionType = nodeInfo.SelectSingleNode("type").InnerText;
            stageMission.szScript = nodeInfo.SelectSingleNode("script").InnerText;
            stageMission.szScript_EN = nodeInfo.SelectSingleNode("string_EN").InnerText;
            stageMission.name = nodeInfo.SelectSingleNode("monstername").InnerText;
            // int.Parse throws FormatException on empty or non-numeric text, which ends this
            // coroutine.
            stageMission.byMissionCondition = int.Parse(nodeInfo.SelectSingleNode("count").InnerText);

            if (!GameDefine.dicStageMissionInfo.ContainsKey(stageMission.nID))
            {
                GameDefine.dicStageMissionInfo.Add(stageMission.nID, stageMission);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Parses the Defense table into dicDefenseInfo, keyed by the LevelUp byte, so levels must lie
    /// in 0..255 and a repeated level keeps its first row.
    /// </summary>
    IEnumerator InitDefenseInfo()
    {
        Debug.Log("InitDefenseInfo start");

        yield return StartCoroutine(ReadXml("Defense"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            Defense defense = new Defense();

            defense.byLevel = System.Convert.ToByte(nodeInfo.SelectSingleNode("LevelUp").InnerText);
            defense.fdefense = System.Convert.ToSingle(nodeInfo.SelectSingleNode("Defense").InnerText);
            // Convert.ToUInt32 rejects a negative cost with OverflowException.
            defense.udefenseCost = System.Convert.ToUInt32(nodeInfo.SelectSingleNode("DefenseCost").InnerText);

            if (!GameDefine.dicDefenseInfo.ContainsKey(defense.byLevel))
            {
                GameDefine.dicDefenseInfo.Add(defense.byLevel, defense);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Same layout as the Defense table: Critical rows go into dicCriticalInfo, keyed by LevelUp.
    /// </summary>
    IEnumerator InitCriticalInfo()
    {
        Debug.Log("InitCriticalInfo start");

        yield return StartCoroutine(ReadXml("Critical"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            Critical critical = new Critical();

            critical.byLevel = System.Convert.ToByte(nodeInfo.SelectSingleNode("LevelUp").InnerText);
            critical.fcritical = System.Convert.ToSingle(nodeInfo.SelectSingleNode("Critical").InnerText);
            critical.ucriticalCost = System.Convert.ToUInt32(nodeInfo.SelectSingleNode("CriticalCost").InnerText);

            if (!GameDefine.dicCriticalInfo.ContainsKey(critical.byLevel))
            {
                GameDefine.dicCriticalInfo.Add(critical.byLevel, critical);
            }
        }

        yield return null;
    }

    /// <summary>
    /// BonusTime rows, keyed by LevelUp, add a byte BonusScore next to the fever time and cost. In
    /// DBLoadStart this step runs after InitFigureCostInfo.
    /// </summary>
    IEnumerator InitBonusTimeInfo()
    {
        Debug.Log("InitBonusTimeInfo start");

        yield return StartCoroutine(ReadXml("BonusTime"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            BonusTime bonusTime = new BonusTime();

            bonusTime.byLevel = System.Convert.ToByte(nodeInfo.SelectSingleNode("LevelUp").InnerText);
            bonusTime.ffeverTime = System.Convert.ToSingle(nodeInfo.SelectSingleNode("FeverTime").InnerText);
            bonusTime.byBonusScore = System.Convert.ToByte(nodeInfo.SelectSingleNode("BonusScore").InnerText);
            bonusTime.ufeverCost = System.Convert.ToUInt32(nodeInfo.SelectSingleNode("FeverCost").InnerText);

            if (!GameDefine.dicBonusTimeInfo.ContainsKey(bonusTime.byLevel))
            {
                GameDefine.dicBonusTimeInfo.Add(bonusTime.byLevel, bonusTime);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Parses the Type table into dicFigureTypeInfo, keyed by a byte ID. Columns level1 to level8
    /// fill nLevelHealth[0] to [7], so the value for level n sits at index n - 1; for example,
    /// level 3 is at index 2.
    /// </summary>
    IEnumerator InitFigureTypeInfo()
    {
        Debug.Log("InitFigureTypeInfo start");

        yield return StartCoroutine(ReadXml("Type"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            FigureType type = new FigureType();

            type.nLevelHealth = new int[8];

            type.byID = System.Convert.ToByte(nodeInfo.SelectSingleNode("ID").InnerText);
            type.szName = nodeInfo.SelectSingleNode("Name").InnerText;

            type.nLevelHealth[0] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level1").InnerText);
            type.nLevelHealth[1] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level2").InnerText);
            type.nLevelHealth[2] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level3").InnerText);
            type.nLevelHealth[3] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level4").InnerText);
            type.nLevelHealth[4] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level5").InnerText);
            type.nLevelHealth[5] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level6").InnerText);
            type.nLevelHealth[6] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level7").InnerText);
            type.nLevelHealth[7] = System.Convert.ToInt32(nodeInfo.SelectSingleNode("level8").InnerText);

            if (!GameDefine.dicFigureTypeInfo.ContainsKey(type.byID))
            {
                GameDefine.dicFigureTypeInfo.Add(type.byID, type);
            }

        }

        yield return null;
    }

    /// <summary>
    /// Parses the Cost table into dicFigureCostInfo, keyed by ID. There is no level1 column:
    /// level2_cost goes to index 0, so the cost for level n sits at nLevelCost[n - 2]; for example,
    /// level 8 is at index 6.
    /// </summary>
    IEnumerator InitFigureCostInfo()
    {
        Debug.Log("InitFigureCostInfo start");

        yield return StartCoroutine(ReadXml("Cost"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            FigureCost Cost = new FigureCost();

            Cost.nLevelCost = new int[7];

            Cost.byID = int.Parse(nodeInfo.SelectSingleNode("ID").InnerText);
            Cost.szName = nodeInfo.SelectSingleNode("Name").InnerText;

            Cost.nLevelCost[0] = int.Parse(nodeInfo.SelectSingleNode("level2_cost").InnerText);
            Cost.nLevelCost[1] = int.Parse(nodeInfo.SelectSingleNode("level3_cost").InnerText);
            Cost.nLevelCost[2] = int.Parse(nodeInfo.SelectSingleNode("level4_cost").InnerText);
            Cost.nLevelCost[3] = int.Parse(nodeInfo.SelectSingleNode("level5_cost").InnerText);
            Cost.nLevelCost[4] = int.Parse(nodeInfo.SelectSingleNode("level6_cost").InnerText);
            Cost.nLevelCost[5] = int.Parse(nodeInfo.SelectSingleNode("level7_cost").InnerText);
            Cost.nLevelCost[6] = int.Parse(nodeInfo.SelectSingleNode("level8_cost").InnerText);

            if (!GameDefine.dicFigureCostInfo.ContainsKey(Cost.byID))
            {
                GameDefine.dicFigureCostInfo.Add(Cost.byID, Cost);
            }

        }

        yield return null;
    }

    /// <summary>
    /// Parses the Passive table into dicPassiveInfo, keyed by a byte ID. It stores one float per
    /// level, level1 to level8 at indices 0 to 7, and the description texts from script2 and
    /// script2_EN.
    /// </summary>
    IEnumerator InitPassiveInfo()
    {
        Debug.Log("InitPassiveInfo start");

        yield return StartCoroutine(ReadXml("Passive"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            Passive passive = new Passive();

            passive.fLevelValue = new float[8];

            passive.byID = System.Convert.ToByte(nodeInfo.SelectSingleNode("ID").InnerText);
            passive.szName = nodeInfo.SelectSingleNode("Name").InnerText;

            passive.fLevelValue[0] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level1").InnerText);
            passive.fLevelValue[1] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level2").InnerText);
            passive.fLevelValue[2] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level3").InnerText);
            passive.fLevelValue[3] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level4").InnerText);
            passive.fLevelValue[4] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level5").InnerText);
            passive.fLevelValue[5] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level6").InnerText);
            passive.fLevelValue[6] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level7").InnerText);
            passive.fLevelValue[7] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level8").InnerText);

            passive.szExplainPassive = nodeInfo.SelectSingleNode("script2").InnerText;
            passive.szExplainPassive_EN = nodeInfo.SelectSingleNode("script2_EN").InnerText;

            if (!GameDefine.dicPassiveInfo.ContainsKey(passive.byID))
            {
                GameDefine.dicPassiveInfo.Add(passive.byID, passive);
            }

        }

        yield return null;
    }

    /// <summary>
    /// Parses the Drow table into dicDrowInfo, keyed by an int ID. Besides the same eight per-level
    /// floats as Passive, it keeps the Object column as nObjectID.
    /// </summary>
    IEnumerator InitDrowInfo()
    {
        Debug.Log("InitDrowInfo start");

        yield return StartCoroutine(ReadXml("Drow"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            Drow Drowinfo = new Drow();

            Drowinfo.fLevelValue = new float[8];

            Drowinfo.byID = int.Parse(nodeInfo.SelectSingleNode("ID").InnerText);
            Drowinfo.szName = nodeInfo.SelectSingleNode("Name").InnerText;
            Drowinfo.nObjectID = int.Parse(nodeInfo.SelectSingleNode("Object").InnerText);

            Drowinfo.fLevelValue[0] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level1").InnerText);
            Drowinfo.fLevelValue[1] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level2").InnerText);
            Drowinfo.fLevelValue[2] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level3").InnerText);
            Drowinfo.fLevelValue[3] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level4").InnerText);
            Drowinfo.fLevelValue[4] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level5").InnerText);
            Drowinfo.fLevelValue[5] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level6").InnerText);
            Drowinfo.fLevelValue[6] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level7").InnerText);
            Drowinfo.fLevelValue[7] = System.Convert.ToSingle(nodeInfo.SelectSingleNode("level8").InnerText);

            Drowinfo.szExplain = nodeInfo.SelectSingleNode("script2").InnerText;
            Drowinfo.szExplain_EN = nodeInfo.SelectSingleNode("script2_EN").InnerText;

            if (!GameDefine.dicDrowInfo.ContainsKey(Drowinfo.byID))
            {
                GameDefine.dicDrowInfo.Add(Drowinfo.byID, Drowinfo);
            }

        }

        yield return null;
    }

    /// <summary>
    /// Parses the UserLevel table into dicUserLevelInfo, keyed by the byte level, with that level's
    /// experience value and its cash, coin and score rewards.
    /// </summary>
    IEnumerator InitUserLevelInfo()
    {
        Debug.Log("InitUserLevelInfo start");

        yield return StartCoroutine(ReadXml("UserLevel"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            UserLevel userLevel = new UserLevel();

            userLevel.byUserLever = System.Convert.ToByte(nodeInfo.SelectSingleNode("UserLevel").InnerText);
            userLevel.nExp = System.Convert.ToInt32(nodeInfo.SelectSingleNode("EXP").InnerText);
            userLevel.nRewardCash = System.Convert.ToInt32(nodeInfo.SelectSingleNode("RewardCash").InnerText);
            userLevel.nRewardCoin = System.Convert.ToInt32(nodeInfo.SelectSingleNode("RewardCoin").InnerText);
            userLevel.nBonusScore = System.Convert.ToInt32(nodeInfo.SelectSingleNode("BonusScore").InnerText);

            if (!GameDefine.dicUserLevelInfo.ContainsKey(userLevel.byUserLever))
            {
                GameDefine.dicUserLevelInfo.Add(userLevel.byUserLever, userLevel);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Parses the dialogue table into dicDialogueInfo, keyed by ID. character_ID is kept as text
    /// and not converted to a number.
    /// </summary>
    IEnumerator InitDialogueInfo()
    {
        Debug.Log("InitDialogueInfo start");

        yield return StartCoroutine(ReadXml("dialogue"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            Dialogue dialogue = new Dialogue();

            dialogue.nIndex = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            dialogue.szCharID = nodeInfo.SelectSingleNode("character_ID").InnerText;
            dialogue.dialogue = nodeInfo.SelectSingleNode("dialogue").InnerText;

            if (!GameDefine.dicDialogueInfo.ContainsKey(dialogue.nIndex))
            {
                GameDefine.dicDialogueInfo.Add(dialogue.nIndex, dialogue);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Parses Table_stage into dicStageInfo, keyed by ID. Each row holds a map position, clear
    /// conditions, an XP rate and nine mission numbers, mission_1 to mission_9, each of which must
    /// parse as an int.
    /// </summary>
    IEnumerator InitStageInfo()
    {
        Debug.Log("InitStageInfo start");

        yield return StartCoroutine(ReadXml("Table_stage"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            stage _stage = new stage();

            _stage.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            _stage.szScript = nodeInfo.SelectSingleNode("script").InnerText;
            _stage.fPosX = System.Convert.ToSingle(nodeInfo.SelectSingleNode("positionX").InnerText);
            _stage.fPosY = System.Convert.ToSingle(nodeInfo.SelectSingleNode("positionY").InnerText);
            _stage.nStage_Clear_ID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("stage_clear_ID").InnerText);
            _stage.nStage_Clear_Mission = System.Convert.ToInt32(nodeInfo.SelectSingleNode("stage_clear_mission").InnerText);
            _stage.fXP_Second = System.Convert.ToSingle(nodeInfo.SelectSingleNode("XP_second").InnerText);
            _stage.nMission1 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_1").InnerText);
            _stage.nMission2 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_2").InnerText);
            _stage.nMission3 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_3").InnerText);
            _stage.nMission4 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_4").InnerText);
            _stage.nMission5 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_5").InnerText);
            _stage.nMission6 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_6").InnerText);
            _stage.nMission7 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_7").InnerText);
            _stage.nMission8 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_8").InnerText);
            _stage.nMission9 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("mission_9").InnerText);

            if (!GameDefine.dicStageInfo.ContainsKey(_stage.nID))
            {
                GameDefine.dicStageInfo.Add(_stage.nID, _stage);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Parses Stage_info into dicStageInfoData, keyed by ID. Most columns, including note levels
    /// and times, stay as text; only the two open costs and the three all-combo counts are
    /// converted to int.
    /// </summary>
    IEnumerator InitStageInfoData()
    {
        Debug.Log("InitStageInfoData start");

        yield return StartCoroutine(ReadXml("Stage_info"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];
            StageData _stage = new StageData();

            _stage.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            _stage.szScript = nodeInfo.SelectSingleNode("script").InnerText;
            _stage.StageName = nodeInfo.SelectSingleNode("stageName").InnerText;
            _stage.StageName_EN = nodeInfo.SelectSingleNode("stageName_EN").InnerText;
            _stage.MusicName = nodeInfo.SelectSingleNode("Title").InnerText;
            _stage.MusicName_EN = nodeInfo.SelectSingleNode("Title_EN").InnerText;
            _stage.NoteLevel_NM = nodeInfo.SelectSingleNode("NoteLevel_NM").InnerText;
            _stage.NoteLevel_HD = nodeInfo.SelectSingleNode("NoteLevel_HD").InnerText;
            _stage.NoteLevel_EX = nodeInfo.SelectSingleNode("NoteLevel_EX").InnerText;
            _stage.MusicNomalTime = nodeInfo.SelectSingleNode("Time").InnerText;
            _stage.MusicHardTime = nodeInfo.SelectSingleNode("Time_hard").InnerText;
            _stage.MusicExHardTime = nodeInfo.SelectSingleNode("Time_extreme").InnerText;
            _stage.StageBGM = nodeInfo.SelectSingleNode("stageBGM").InnerText;
            _stage.NoteNomal = nodeInfo.SelectSingleNode("NoteNormal").InnerText;
            _stage.NoteHard = nodeInfo.SelectSingleNode("NoteHard").InnerText;
            _stage.NoteEXHard = nodeInfo.SelectSingleNode("NoteEXHard").InnerText;
            _stage.StageOpen_cost = System.Convert.ToInt32(nodeInfo.SelectSingleNode("stageOpen_cost").InnerText);
            _stage.ExhardOpen_cost = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ExHardOpen_cost").InnerText);
            _stage.AllCombo_NM = System.Convert.ToInt32(nodeInfo.SelectSingleNode("All_Combo_NM").InnerText);
            _stage.AllCombo_HD = System.Convert.ToInt32(nodeInfo.SelectSingleNode("All_Combo_HD").InnerText);
            _stage.AllCombo_EX = System.Convert.ToInt32(nodeInfo.SelectSingleNode("All_Combo_EX").InnerText);

            _stage.Story_Open = nodeInfo.SelectSingleNode("Story_Open").InnerText;
            _stage.Story_End = nodeInfo.SelectSingleNode("Story_End").InnerText;

            if (!GameDefine.dicStageInfoData.ContainsKey(_stage.nID))
            {
                GameDefine.dicStageInfoData.Add(_stage.nID, _stage);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Parses the Pet table into dicPetInfo, keyed by ID. Passive and Drow are stored as ints and
    /// Pet_Gacha as text.
    /// </summary>
    IEnumerator InitPetInfo()
    {
        Debug.Log("InitPetInfo start");

        yield return StartCoroutine(ReadXml("Pet"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];
            PetInfo _Pet = new PetInfo();

            _Pet.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            _Pet.PetName = nodeInfo.SelectSingleNode("Name").InnerText;
            _Pet.PetName_EN = nodeInfo.SelectSingleNode("Name_EN").InnerText;

            _Pet.nGrade = int.Parse(nodeInfo.SelectSingleNode("Grade").InnerText);
            _Pet.Cost = int.Parse(nodeInfo.SelectSingleNode("Cost").InnerText);
            _Pet.Passive = int.Parse(nodeInfo.SelectSingleNode("Passive").InnerText);
            _Pet.Drow = int.Parse(nodeInfo.SelectSingleNode("Drow").InnerText);
            _Pet.szScript = nodeInfo.SelectSingleNode("PET_script").InnerText;
            _Pet.szScript_EN = nodeInfo.SelectSingleNode("PET_script_EN").InnerText;
            _Pet.strCaption = nodeInfo.SelectSingleNode("intro_script").InnerText;
            _Pet.strCaption_EN = nodeInfo.SelectSingleNode("intro_script_EN").InnerText;
            _Pet.Pet_Gacha = nodeInfo.SelectSingleNode("Pet_Gacha").InnerText;

            if (!GameDefine.dicPetInfo.ContainsKey(_Pet.nID))
            {
                GameDefine.dicPetInfo.Add(_Pet.nID, _Pet);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Public and not called by DBLoadStart. Reads PopUp_text from the local Resources folder into
    /// dicLocalText, so it needs no download. It shares _nodeList with the other readers, so it
    /// must not run while a DBLoadStart step sits between its read and its loop.
    /// </summary>
    public IEnumerator InitLoacalString()
    {
        Debug.Log("InitLoacalString start");

        yield return StartCoroutine(LocalReadXml("PopUp_text"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];
            LocalString strlocal = new LocalString();

            strlocal.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            strlocal.StrEnglish = nodeInfo.SelectSingleNode("text_EN").InnerText;
            strlocal.StrKorean = nodeInfo.SelectSingleNode("text_KO").InnerText;

            if (!GameDefine.dicLocalText.ContainsKey(strlocal.nID))
            {
                GameDefine.dicLocalText.Add(strlocal.nID, strlocal);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Parses the Trophy table into dicTrophyData, keyed by ID, and restores each trophy's
    /// completion flag from ObscuredPrefs.
    /// </summary>
    IEnumerator InitTrophyData()
    {
        Debug.Log("InitTrophyData start");

        yield return StartCoroutine(ReadXml("Trophy"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];
            TrophyData data = new TrophyData();

            data.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            // strID is the ID padded to four digits: ID 7 gives "0007", and ID 12345 stays
            // "12345".
            data.strID = data.nID.ToString("0000");
            data.strType = nodeInfo.SelectSingleNode("type").InnerText;
            data.nCount = System.Convert.ToInt32(nodeInfo.SelectSingleNode("count").InnerText);
            data.strTitle = nodeInfo.SelectSingleNode("title_script").InnerText;
            data.strContent = nodeInfo.SelectSingleNode("content_script").InnerText;
            data.strReward1Type = nodeInfo.SelectSingleNode("reward1").InnerText;
            data.nReward1 = System.Convert.ToInt32(nodeInfo.SelectSingleNode("reward1_num").InnerText);

            // The prefs key uses the unpadded ID, so trophy 7 reads "Ach_7". With no stored key,
            // the trophy counts as not complete.
            if (ObscuredPrefs.HasKey("Ach_" + data.nID.ToString()))
            {
                data.bComplete = ObscuredPrefs.GetBool("Ach_" + data.nID.ToString());
            }
            else
            {
                data.bComplete = false;
            }

            if (!GameDefine.dicTrophyData.ContainsKey(data.nID))
            {
                GameDefine.dicTrophyData.Add(data.nID, data);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Parses the Quest table into dicQuesetData, keyed by ID, and pairs each quest with a stored
    /// QuestResult, creating one with Complete 0 when none exists.
    /// </summary>
    IEnumerator InitQuestData()
    {
        Debug.Log("InitQuestData start");

        // LoadQuestFile runs to completion before the table is read, so the FindQuestResult
        // lookups below run after it.
        yield return StartCoroutine(GameDefine.LoadQuestFile());

        yield return StartCoroutine(ReadXml("Quest"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];
            QuestData data = new QuestData();

            string tempID = nodeInfo.SelectSingleNode("ID").InnerText;
            data.nID = int.Parse(tempID);
            // strID keeps the column text as written, so an ID written "0012" gives nID 12 and
            // strID "0012".
            data.strID = tempID;
            data.strType = nodeInfo.SelectSingleNode("type").InnerText;
            data.nCount = int.Parse(nodeInfo.SelectSingleNode("count").InnerText);
            data.nCount2 = int.Parse(nodeInfo.SelectSingleNode("count2").InnerText);
            data.strContent = nodeInfo.SelectSingleNode("content_script").InnerText;
            data.strContent_EN = nodeInfo.SelectSingleNode("content_script_EN").InnerText;
            data.strReward1Type = nodeInfo.SelectSingleNode("reward1").InnerText;
            data.nReward1 = int.Parse(nodeInfo.SelectSingleNode("reward1_num").InnerText);

            // A quest with no stored result gets a new QuestResult registered through
            // AddQuestResult, so every quest read here ends up with a result.
            QuestResult QR = GameDefine.FindQuestResult(data.nID);
            if (QR == null)
            {
                QR = new QuestResult();
                QR.nID = data.nID;
                QR.Complete = 0;
                data.bComplete = 0;
                GameDefine.AddQuestResult(QR);
            }
            else
            {
                data.bComplete = QR.Complete;
            }

            if (!GameDefine.dicQuesetData.ContainsKey(data.nID))
            {
                GameDefine.dicQuesetData.Add(data.nID, data);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Reads nonstop.xml from the server rather than from the bundle, and sorts each row into one
    /// of three GameDefine lists by notetype. A failed download stops all coroutines, just as for
    /// the patch list.
    /// </summary>
    IEnumerator InitNonstop()
    {
        Debug.Log("InitNonstopData start");

        yield return StartCoroutine(wwwReadXml("nonstop.xml"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];
            NonStopInfo data = new NonStopInfo();

            data.nID = int.Parse(nodeInfo.SelectSingleNode("ID").InnerText);
            data.strNoteName = nodeInfo.SelectSingleNode("notename").InnerText;
            data.strBGMName = nodeInfo.SelectSingleNode("notebgm").InnerText;
            string strType = nodeInfo.SelectSingleNode("notetype").InnerText;

            // notetype is matched case-sensitively against "normal", "hard" and "EXhard". A row
            // with any other type is read but added to no list, and the lists are appended to
            // without being cleared first.
            if (strType.Equals("normal"))
            {
                GameDefine.NonstopNonmalList.Add(data);
            }
            else if (strType.Equals("hard"))
            {
                GameDefine.NonstopHardList.Add(data);
            }
            else if (strType.Equals("EXhard"))
            {
                GameDefine.NonstopExHardList.Add(data);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Parses the Tip table into dicTipData, keyed by ID, keeping the Korean and English tip text.
    /// </summary>
    IEnumerator InitTipData()
    {
        Debug.Log("InitTipData start");

        yield return StartCoroutine(ReadXml("Tip"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];
            TipData data = new TipData();

            data.nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            data.Tip_KR = nodeInfo.SelectSingleNode("Tip_KR").InnerText;
            data.Tip_EN = nodeInfo.SelectSingleNode("Tip_EN").InnerText;

            if (!GameDefine.dicTipData.ContainsKey(data.nID))
            {
                GameDefine.dicTipData.Add(data.nID, data);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Maps each Object row's ID directly to its object name string in dicDrowObject, without
    /// creating a wrapper type.
    /// </summary>
    IEnumerator InitDrowObjectData()
    {
        Debug.Log("InitDrowObjectData start");

        yield return StartCoroutine(ReadXml("Object"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];

            int nID = System.Convert.ToInt32(nodeInfo.SelectSingleNode("ID").InnerText);
            string strObjectName = nodeInfo.SelectSingleNode("Object").InnerText;

            if (!GameDefine.dicDrowObject.ContainsKey(nID))
            {
                GameDefine.dicDrowObject.Add(nID, strObjectName);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Parses Pet_Coin into dicPetCoinGacha, keyed by ID. Each entry pairs a Pet_ID with a
    /// Gacha_Num, and all three columns must parse as int.
    /// </summary>
    IEnumerator InitPetCoinGacha()
    {
        Debug.Log("InitPetCoinGacha start");

        yield return StartCoroutine(ReadXml("Pet_Coin"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];
            PetGacha pPetGacha = new PetGacha();

            pPetGacha.nID = int.Parse(nodeInfo.SelectSingleNode("ID").InnerText);
            pPetGacha.nPetID = int.Parse(nodeInfo.SelectSingleNode("Pet_ID").InnerText);
            pPetGacha.nGacha_num = int.Parse(nodeInfo.SelectSingleNode("Gacha_Num").InnerText);

            if (!GameDefine.dicPetCoinGacha.ContainsKey(pPetGacha.nID))
            {
                GameDefine.dicPetCoinGacha.Add(pPetGacha.nID, pPetGacha);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Same row layout as Pet_Coin, read from Pet_Cash into dicPetCashGacha.
    /// </summary>
    IEnumerator InitPetCashGacha()
    {
        Debug.Log("InitPetCashGacha start");

        yield return StartCoroutine(ReadXml("Pet_Cash"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];
            PetGacha pPetGacha = new PetGacha();

            pPetGacha.nID = int.Parse(nodeInfo.SelectSingleNode("ID").InnerText);
            pPetGacha.nPetID = int.Parse(nodeInfo.SelectSingleNode("Pet_ID").InnerText);
            pPetGacha.nGacha_num = int.Parse(nodeInfo.SelectSingleNode("Gacha_Num").InnerText);

            if (!GameDefine.dicPetCashGacha.ContainsKey(pPetGacha.nID))
            {
                GameDefine.dicPetCashGacha.Add(pPetGacha.nID, pPetGacha);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Same row layout again, read from Pet_100Cash into dicPet100CashGacha.
    /// </summary>
    IEnumerator InitPet100CashGacha()
    {
        Debug.Log("InitPetCashGacha start");

        yield return StartCoroutine(ReadXml("Pet_100Cash"));

        for (int i = 0; i < _nodeList.Count; ++i)
        {
            XmlNode nodeInfo = _nodeList[i];
            PetGacha pPetGacha = new PetGacha();

            pPetGacha.nID = int.Parse(nodeInfo.SelectSingleNode("ID").InnerText);
            pPetGacha.nPetID = int.Parse(nodeInfo.SelectSingleNode("Pet_ID").InnerText);
            pPetGacha.nGacha_num = int.Parse(nodeInfo.SelectSingleNode("Gacha_Num").InnerText);

            if (!GameDefine.dicPet100CashGacha.ContainsKey(pPetGacha.nID))
            {
                GameDefine.dicPet100CashGacha.Add(pPetGacha.nID, pPetGacha);
            }
        }
        yield return null;
    }
}
