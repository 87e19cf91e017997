using System;
using System.Text;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class Station
{
    #region ADMIN VARS
    public static string StaticGameVersion = "1.04";
    public static int HiringMgrStrengthThreshold = 90;
    public static int TedShuttleTicketCost = 5000;
    #endregion

	#region ADMIN VARS
	public string GameVersion = StaticGameVersion;
	public string stationName;
	public DateTime stationTime;		//Station time is actually in the future
	public StoryWatcher.StoryThreads StoryThread;
	public int StoryLastUpdate;
	public DateTime StoryLastUpdateDate;
	public int DaysSinceLastAwayMission;
	public int DaysTillNextAwayMission;
	public bool isStoryMode = true;
	public DateTime lastSaved;
	#endregion

	#region SPECIAL EVENTS VARS WHICH NEED TO BE SAVED ON EXIT
	public bool triggeredStory;
	public bool triggeredFirstPostStorySleep;
	public bool triggeredCareers;
	public bool triggeredRelationship;
	public bool triggeredMoney;
	public bool triggeredSchmoozing;
	public bool triggeredBribery;

	public bool SpecialSHOPEnabled; //Enables a shop on the home screen.
	public bool sentRelationshipStoryMessage;
	public bool showedEndDayStoryMessage;
	#endregion

	public int DaysTillTheEnd = 164; //Days Till The End of the Story!
	public int AwayMissionFreq = 1;
	public int SickbayThreshold = -90;

    [XmlArray("MyStoryHints")]
	[XmlArrayItem(typeof(PlayerStoryHint), ElementName = "MyStoryHint")]
    public List<PlayerStoryHint> myStoryHints = new List<PlayerStoryHint>();

	public bool flagCreateTed = false;
	public bool boughtFromTed = false;
	public bool didPatch = false;

	public int noOfNPCsWithOmegaBarTicket = 0;

	//Stored for name generation when crew logged in.
	public List<int> femaleNamesUsed = new List<int>();
	public List<int> maleNamesUsed = new List<int>();

    #region MISSIONS / AWAY MISSIONS (NEEDS RESETTING BASED ON DATES, NOT TRIPS)
    public int TurnsTaken = 0;    
    #endregion

    #region NPC CONTACT STUFF (NEEDS RESETTING FROM DATE 0)
    public bool PlayerTaggedLastTurn = false;
    public int PlayerLastTaggedStatus = 0;  //The status the player was slapped on last time

    public int Turn_LastTagged = 0;
    public int Turn_AwayMission = 0;
    public int Turn_LastMessageReceived = 0;
    public int Turn_InviteReceived = 0;
    public int Turn_RelationshipRequestReceived = 0;
    public int Turn_RomanticInviteReceived = 0;

    public int Turn_Sickbay = 0;
    public int TimesSickbay = 0; //How many times the player has been in sickbay
    #endregion

    public bool KILLFLAG = false;

    //Core Game State
    public bool playerDied = false; //set to true, player died on away mission, it is game over.
	public bool wonGame = false;

    //some stuff for the Admin panel
    public bool createdCrewToday = false;
	public bool createdCommander = false; 

	public bool triggeredYellowAlert2 = false;
	public bool triggeredRedAlert1 = false;
	public bool triggeredRedAlertFinal = false;
	public bool takenFinalAction = false;

    public Station()
    {

    }

    public Station Create(string path)
    {
		if (stationName == null) {
			stationName = "MEGALODON-9";
		}

        //Switch stationTime to "future" date 
        stationTime = DateTime.Now.Date.AddYears(350);

        //reset all the away mission mgmt info.
        DaysSinceLastAwayMission = 0;
		// Random.Range with ints excludes the upper bound, so the first away mission falls 5 to 7
		// days out.
		DaysTillNextAwayMission = UnityEngine.Random.Range(5, 8);

        //Ensure that the date picked is a Wednesday

        do
        {
			stationTime = stationTime.AddDays(-1);
        }
        while (stationTime.DayOfWeek != DayOfWeek.Wednesday);

		// The int Range excludes 2, so only the first two StoryThreads values (0 or 1) can be
		// picked.
		StoryThread = (StoryWatcher.StoryThreads)UnityEngine.Random.Range(0,2);
		// Story progress is measured from the chosen start date, so this must come after the
		// Wednesday adjustment.
		StoryLastUpdateDate = stationTime;

		// Save writes the new state to disk and returns this same instance.
		return Save(path);
    }

	public void SetSickbayFreq(int freq)
	{
		//0: Slow, 1: Norm, 2: Fast
		switch (freq) {
		case 0: 
			SickbayThreshold = -100;
			break;
		case 1: 
			SickbayThreshold = -90;
			break;
		case 2: 
			SickbayThreshold = -80;
			break;
		}
	}

    public void SetNextAwayMission()
    {
        DaysSinceLastAwayMission = 0;


        // The upper bounds are exclusive, so the gaps are 20-27, 14-20 or 10-14 days. Any other
        // frequency value leaves the previous countdown in place.
        switch (AwayMissionFreq)
        {
            case 0: DaysTillNextAwayMission = UnityEngine.Random.Range(20, 28); //slow
                break;
            case 1: DaysTillNextAwayMission = UnityEngine.Random.Range(14, 21); //Normal
                break;
            case 2: DaysTillNextAwayMission = UnityEngine.Random.Range(10, 15); //Fast
                break;
        }
    }


    /// <summary>
    /// This returns a new deserialized Station and does not fill in this instance, so callers must
    /// use the return value.
    /// </summary>
    public Station Load(string path)
    {
		Debug.Log("[Loading the station...]");
		XmlSerializer deserializer = new XmlSerializer(typeof(Station));
        using (StreamReader reader = new StreamReader(path) ) {
            string text = reader.ReadToEnd();
            reader.Close();

            //decrypt
            text = Utility.DecryptXML(text);

            return deserializer.Deserialize( new StringReader(text) ) as Station;
        }
    }


    public Station Save(string path)
    {
		//record the end date / time
		lastSaved = DateTime.Now;

		XmlSerializer serializer = new XmlSerializer(typeof(Station));

		//we serialize but ALSO encrypt characters while saving to disk
		using (var writer = new StringWriter()) {
			// FileMode.Create truncates any existing save, so an exception after this point can
			// leave the file empty or partial.
			using (FileStream stream = new FileStream(path, FileMode.Create))
			{
				serializer.Serialize(writer, this);

				string str = writer.ToString();

				str = Utility.EncryptXML(str);

				// The serializer output is encrypted as a whole string, and then written as UTF-8
				// with no byte-order mark.
				stream.Write(Encoding.UTF8.GetBytes(str), 0, Encoding.UTF8.GetByteCount(str));

				stream.Close();
			}
			writer.Close();
		}

        return this;
    }

}
