/*
 * Keeps a game-wide record of which endings have been completed, and holds the Steam connection
 * used to unlock achievements. The Steamworks component's Start connects to Steam, then loads the
 * record from the Saved Games folder or builds a fresh one and writes it there, keeping it in
 * completionInfo. GameMasterInfo does the XML reading and writing, and its GetItem finds an
 * ending's entry by name or adds one. Other code reaches the component through Instance, which
 * finds it on the object named SteamObject.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using ManagedSteam;
using Steam = ManagedSteam.Steam;

public class GameMasterInfo {

    /// <summary>
    /// The root and this list element are both named GameMasterInfo, so a stored file nests them,
    /// as &lt;GameMasterInfo&gt;&lt;GameMasterInfo&gt;&lt;InfoItem
    /// EndingType="Career"&gt;&lt;completed&gt;false&lt;/completed&gt;&lt;/InfoItem&gt;…
    /// </summary>
    [XmlArray("GameMasterInfo")]
    [XmlArrayItem("InfoItem", typeof(InfoItem))]
    public List<InfoItem> infoItems;

    public GameMasterInfo() {
    }

	public GameMasterInfo Load(string path) {
		XmlSerializer serializer = new XmlSerializer(typeof(GameMasterInfo));
		using(var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read)) {
			return serializer.Deserialize(stream) as GameMasterInfo;
		}
	}

    /// <summary>
    /// Replaces any existing entries with the five known endings, all uncompleted, and then
    /// overwrites the file at path with them.
    /// </summary>
    public GameMasterInfo Initialize(string path)
    {

        List<InfoItem> endings = new List<InfoItem>();

        InfoItem career = new InfoItem();
        career.endingType = "Career";
        career.completed = false;
        endings.Add(career);

        InfoItem romance = new InfoItem();
        romance.endingType = "Romance";
        romance.completed = false;
        endings.Add(romance);

        InfoItem money = new InfoItem();
        money.endingType = "Money";
        money.completed = false;
        endings.Add(money);

        InfoItem bribery = new InfoItem();
        bribery.endingType = "Bribery";
        bribery.completed = false;
        endings.Add(bribery);

        InfoItem schmoozing = new InfoItem();
        schmoozing.endingType = "Schmoozing";
        schmoozing.completed = false;
        endings.Add(schmoozing);

        infoItems = endings;

        return Save(path);
    }

	public GameMasterInfo Save(string path) {
		XmlSerializer serializer = new XmlSerializer(typeof(GameMasterInfo));
		// FileMode.Create truncates an existing file, so each save rewrites the whole record.
		using(var stream = new FileStream(path, FileMode.Create)) {
			serializer.Serialize(stream, this);
		}
		return this;
	}

    /// <summary>
    /// An unknown ending type is added uncompleted instead of returning null, so callers always get
    /// an entry; the addition stays in memory only until Save is called.
    /// </summary>
    public InfoItem GetItem(string type)
    {

        for(int i = 0; i < infoItems.Count; i++) {
            if (infoItems[i].endingType == type)
                return infoItems[i];
        }

        InfoItem newItem = new InfoItem();
        newItem.endingType = type;
        newItem.completed = false;

        infoItems.Add(newItem);

        return newItem;
    }

}

public class InfoItem {

    [XmlAttribute("EndingType")]
    public string endingType;
    public bool completed;
}

public class Steamworks  : MonoBehaviour {

    static Steamworks _instance;
	public static ManagedSteam.Steam SteamInterface { get; private set; }
    static Steamworks activeInstance;

    public static Steamworks Instance {
        get
        {
            // Unity's null check also treats a destroyed component as null, so the lookup runs
            // again once the cached one is gone; returns null while no SteamObject exists.
            if (_instance == null)
            {
                if (GameObject.Find("SteamObject") == null)
                    return null;

                _instance = GameObject.Find("SteamObject").GetComponent<Steamworks>();
                
            }
            return _instance;
        }
    }

    /// <summary>
    /// Unlocks the named achievement. Does nothing when Steam is not connected.
    /// </summary>
    public static void DoAchievement(string name)
    {
        if (SteamInterface == null)
            return;
        SteamInterface.UnlockAchievement(name);
    }

    string status;

    public GameMasterInfo completionInfo;
    public string completionInfoPath;

    /// <summary>
    /// Connects to Steam, which leaves SteamInterface null when Steam is unavailable. The endings
    /// record is game-wide, so it lives in the Saved Games folder, outside every save: Load returns
    /// the stored record, and without a file Initialize fills this one and writes it.
    /// </summary>
    void Start() {
        SteamInterface = Steam.Initialize();

        string documentsPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Saved Games");
        completionInfoPath = Path.Combine(documentsPath, "gamemasterinfo.xml");
        completionInfo = new GameMasterInfo();
        if (File.Exists(completionInfoPath))
        {
            completionInfo = completionInfo.Load(completionInfoPath);
        }
        else
        {
            // FileStream cannot create the file in a folder that does not exist; CreateDirectory
            // does nothing when the folder is already there.
            Directory.CreateDirectory(documentsPath);
            completionInfo = completionInfo.Initialize(completionInfoPath);
        }
    }

}
