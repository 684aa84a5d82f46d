/*
 * Loads the game's configuration tables once per run from comma-separated text assets under
 * Resources/Data. Each reader skips the header row and parses each line into a record through
 * setIndexData, one call per column. It then hands the resulting list to a matching static setter
 * on AttributionInfo. Board and action rows are also grouped into per-id containers. The static
 * Settings.isReadedData flag lets only the first Awake do this work, and Settings.LoadData runs
 * only after every table has been handed over.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class ReadDataManager : MonoBehaviour
{
    // file path
    const string gameDataDir = "Data/";
    const string BoardAttributionName = "board";
    const string PlayerAttributionName = "character";
    const string ActionAttributionName = "action";
    const string AchievementAttributionName = "achievement";
    const string NormalModelDataName = "mission";
    const string EndlessModelDataName = "endless";
    const string DailyShopName = "daily shop";
    const string JourneyGiftDataName = "interim reward";
    /// <summary>
    /// Set in the Inspector, but Awake clears it on Android, so that platform always takes the
    /// text-asset branch.
    /// </summary>
    public bool isReadFromXlsx = false;
    public int playerId;
    public int boardId;
    public int boardIndex;

    StringBuilder stringBuilder = null;

    void Awake()
    {
        // The flag is static, so a later instance or scene reload returns here without re-reading.
        // It is set before reading starts.
        if (Settings.isReadedData == true) return;
        Settings.isReadedData = true;
        if (Application.platform == RuntimePlatform.Android)
            isReadFromXlsx = false;
        if (isReadFromXlsx == true)
            ReadDataFromXlsx("Configs.xlsx");
        else
        {
            // Each reader pushes its table into AttributionInfo as it finishes, so later code sees
            // all seven tables only after this block completes.
            ReadBoardAttributionFromTXT(gameDataDir + BoardAttributionName);
            ReadPlayerAttributionFromTXT(gameDataDir + PlayerAttributionName);
            ReadActionAttributionFromTXT(gameDataDir + ActionAttributionName);
            ReadAchievementAttributionFromTXT(gameDataDir + AchievementAttributionName);
            ReadNormalModelDataFromTXT(gameDataDir + NormalModelDataName);
            ReadDailyShopFromTXT(gameDataDir + DailyShopName);
            ReadJourneyGiftDataFromTXT(gameDataDir + JourneyGiftDataName);
        }
        // Runs after the tables are stored, so Settings can use them while loading.
        Settings.LoadData();
    }

    void Start()
    {

    }
    void ReadBoardAttributionFromTXT(string fileName)
    {
        TextAsset bindata = Resources.Load(fileName) as TextAsset;
        if (bindata == null)
            print("noFile");
        // Only '\n' separates rows, so a '\r' from CRLF text stays at the end of each line's last
        // field.
        string[] data = bindata.text.Split(new char[] { '\n' });
        List<BoardAttribution> boardAttributions = new List<BoardAttribution>();
        List<BoardData> boardAttributionData = new List<BoardData>();
        // Row 0 is the header. Parsing stops at the first row whose first field is empty, so a
        // blank line ends the table and later rows are ignored.
        for (int i = 1; i < data.Length; ++i)
        {
            string[] lineData = data[i].Split(new char[] { ',' });
            if (lineData[0].Length == 0)
                break;
            BoardAttribution p = new BoardAttribution();
            // Every column, including column 0, is passed with its index so the record can map
            // each position to its own field.
            for (int j = 0; j < lineData.Length; ++j)
                p.setIndexData(j, lineData[j]);
            // Board ids are 1-based and rows are grouped by id. A first row with BoardId 3 adds
            // three empty BoardData entries and goes into index 2. Later rows with BoardId 3 join
            // that same entry.
            while (p.BoardId > boardAttributionData.Count)
            {
                boardAttributionData.Add(new BoardData());
            }
            boardAttributionData[p.BoardId - 1].addBoardData(p);
            boardAttributions.Add(p);
        }
        // Only the grouped per-board list is handed over, not the flat row list.
        AttributionInfo.setBoardAttribution(boardAttributionData);
    }
    void ReadPlayerAttributionFromTXT(string fileName)
    {
        TextAsset bindata = Resources.Load(fileName) as TextAsset;
        if (bindata == null)
            print("noFile");
        string[] data = bindata.text.Split(new char[] { '\n' });
        List<PlayerAttribution> playerAttributions = new List<PlayerAttribution>();
        for (int i = 1; i < data.Length; ++i)
        {
            string[] lineData = data[i].Split(new char[] { ',' });
            if (lineData[0].Length == 0)
                break;
            PlayerAttribution p = new PlayerAttribution();
            // Column 0 is never passed to the record; setIndexData sees indexes from 1 upward.
            for (int j = 1; j < lineData.Length; ++j)
            {
                p.setIndexData(j, lineData[j]);
            }
            playerAttributions.Add(p);
        }
        AttributionInfo.setPlayerAttribution(playerAttributions);
    }
    void ReadActionAttributionFromTXT(string fileName)
    {
        TextAsset bindata = Resources.Load(fileName) as TextAsset;
        // When the asset is missing, this reader logs the path and returns, so no action table is
        // set.
        if (bindata == null)
        {
            print("noFile" + fileName);
            return;
        }
        string[] data = bindata.text.Split(new char[] { '\n' });
        List<ActionAttribution> actionAttributions = new List<ActionAttribution>();
        List<ActionData> actionAttributionData = new List<ActionData>();
        for (int i = 1; i < data.Length; ++i)
        {
            string[] lineData = data[i].Split(new char[] { ',' });
            if (lineData[0].Length == 0)
                break;
            ActionAttribution p = new ActionAttribution();
            for (int j = 0; j < lineData.Length; ++j)
                p.setIndexData(j, lineData[j]);
            // Action ids are also 1-based and rows are grouped by id. The list is padded with
            // empty ActionData until index actionId - 1 exists.
            while (p.actionId > actionAttributionData.Count)
            {
                actionAttributionData.Add(new ActionData());
            }
            actionAttributionData[p.actionId - 1].addActionData(p);
            if (data[i].Length > 0)
                actionAttributions.Add(p);
        }
        // As with boards, only the grouped per-id list reaches AttributionInfo.
        AttributionInfo.setActionAttribution(actionAttributionData);
    }
    void ReadAchievementAttributionFromTXT(string fileName)
    {
        TextAsset bindata = Resources.Load(fileName) as TextAsset;
        if (bindata == null)
            print("noFile");
        string[] data = bindata.text.Split(new char[] { '\n' });
        List<AchievementAttribution> achievementAttributions = new List<AchievementAttribution>();
        for (int i = 1; i < data.Length; ++i)
        {
            string[] lineData = data[i].Split(new char[] { ',' });
            if (lineData[0].Length == 0)
                break;
            AchievementAttribution p = new AchievementAttribution();
            // Column 0 is skipped here as well, so setIndexData gets indexes starting at 1.
            for (int j = 1; j < lineData.Length; ++j)
                p.setIndexData(j, lineData[j]);
            achievementAttributions.Add(p);
        }
        AttributionInfo.setAchievementAttribution(achievementAttributions);
    }
    void ReadNormalModelDataFromTXT(string fileName)
    {
        TextAsset bindata = Resources.Load(fileName) as TextAsset;
        if (bindata == null)
            print("noFile");
        string[] data = bindata.text.Split(new char[] { '\n' });
        List<NormalModelData> normalModelDatas = new List<NormalModelData>();

        for (int i = 1; i < data.Length; ++i)
        {
            string[] lineData = data[i].Split(new char[] { ',' });
            if (lineData[0].Length == 0)
                break;
            NormalModelData p = new NormalModelData();
            // Every column, including column 0, is passed to the record.
            for (int j = 0; j < lineData.Length; ++j)
                p.setIndexData(j, lineData[j]);
            normalModelDatas.Add(p);
        }
        AttributionInfo.setNormalModelData(normalModelDatas);
    }
    void ReadDailyShopFromTXT(string fileName)
    {
        TextAsset bindata = Resources.Load(fileName) as TextAsset;
        if (bindata == null)
            print("noFile");
        string[] data = bindata.text.Split(new char[] { '\n' });
        List<DailyShop> dailyshops = new List<DailyShop>();
        for (int i = 1; i < data.Length; ++i)
        {
            string[] lineData = data[i].Split(new char[] { ',' });
            if (lineData[0].Length == 0)
                break;
            DailyShop p = new DailyShop();
            // Column 0 is skipped, so daily shop records receive indexes from 1.
            for (int j = 1; j < lineData.Length; ++j)
            {
                p.setIndexData(j, lineData[j]);
            }
            dailyshops.Add(p);
        }
        AttributionInfo.setDailyShopData(dailyshops);
    }
    void ReadJourneyGiftDataFromTXT(string fileName)
    {
        TextAsset bindata = Resources.Load(fileName) as TextAsset;
        if (bindata == null)
            print("noFile" + fileName);
        string[] data = bindata.text.Split(new char[] { '\n' });
        List<JourneyGiftData> journeyGiftDatas = new List<JourneyGiftData>();
        for (int i = 1; i < data.Length; ++i)
        {
            string[] lineData = data[i].Split(new char[] { ',' });
            if (lineData[0].Length == 0)
                break;
            JourneyGiftData p = new JourneyGiftData();
            // Every column, including column 0, is passed to the record.
            for (int j = 0; j < lineData.Length; ++j)
                p.setIndexData(j, lineData[j]);
            journeyGiftDatas.Add(p);
        }
        AttributionInfo.setJourneyGiftData(journeyGiftDatas);
    }
    public void ReadDataFromXlsx(string path)
    {
    }
}
