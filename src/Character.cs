/*
 * Models one person on the station, the player when ID is 0 and an NPC otherwise, with clamped
 * personality attributes, charisma and career ranks, credits, owned assets, skills, interests, job
 * records and per-day social lists. The list fields carry XML serialization attributes. Gameplay
 * code changes a character through DoRewards, AdjustVariableAttribute, AddSkill, BuyItem and
 * ApplyForPromotion, which pass through the private reward helpers and then AddAdjustment, and
 * AddAdjustment keeps a full log and a per-day total only for ID 0. DoRequirements gates jobs and
 * promotions on gender, species, skills, attributes, mastered job ranks, assets and top interests.
 * Many paths reach shared state through GameMain.Instance (popups, sounds, tutorial steps,
 * relationships, Spacebook posts), and the profile picture comes from a coroutine that should run
 * before characterPic or characterPicMat are read.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using System.Linq;

public class Character 
{	
	/// <summary>
	/// The final member, FIXED_ATTR_COUNT, is a sentinel that equals the number of real entries
	/// before it (5), so it can size arrays or bound loops.
	/// </summary>
	public enum FixedAttribIndex{
		Bigotry,
		Chattiness,
		Quirkiness,
		Fickleness,
		Vanity,
		FIXED_ATTR_COUNT
	}
	/// <summary>
	/// The order here matters: GetStrongestAttribute builds its value array in exactly this order
	/// and casts the winning array index back to this enum. VAR_ATTR_COUNT equals 6.
	/// </summary>
	public enum VariableAttribIndex{
		Happiness,
		Social,
		Confidence,
		Altruism,
		Health,
		Inspiration,
		VAR_ATTR_COUNT
	}
	/// <summary>
	/// Species IDs in species.xml order: Human 0, Tigerfolk 1 (Asrion), Horsefolk 2 (Geldar),
	/// Mouseman 3 (Xx'th'xx), Snow 4 (Emoid), Cat 5 (Gelatinoid), Mimic 6 (Pesces) and
	/// Succubus 7 (Krongian).
	/// </summary>
	public enum SpeciesType{
		Human,
		Tigerfolk,
		Horsefolk,
		Mouseman,
		Snow,
		Cat,
		Mimic,
		Succubus
	}
	/// <summary>
	/// Skill IDs as in skills.xml.
	/// </summary>
	public enum SkillIndex{
		Delusions_of_Heroism = 14
	}
	
	/// <summary>
	/// ID 0 is treated throughout as the player: only that character writes adjustment logs, drives
	/// tutorial steps, sees popups and is limited to Happiness and Health attribute rewards.
	/// </summary>
	[System.Xml.Serialization.XmlAttributeAttribute("ID")]
	public int ID;
	
	[System.Xml.Serialization.XmlAttributeAttribute("FirstName")]
	public string FirstName;
	
	[System.Xml.Serialization.XmlAttributeAttribute("LastName")]
	public string LastName;
	
	public int BirthYear;
	public int Age;
	public float Gender; // 1 = female. 0 = male. In between = varying degrees of nonbinariness!
	public bool GenderPrivate; // are they hiding their gender from others?
	public int SpeciesID;
	
	public int InterestedIn; // Proposed fixed attribute - 0 = all, 1 = male, 2 = female
	public int RelationshipStatus; // Proposed fixed attribute - -1 = monogamous, 1 = open/polytropic
	/// <summary>
	/// -1 means no partner ID is set.
	/// </summary>
	public int RelationshipWith = -1;
	/// <summary>
	/// Its Attrib value changes behaviour elsewhere: Fickleness scales every variable attribute
	/// change by 1.5, and a boss with Bigotry plus a matching spareID affects ApplyForPromotion.
	/// </summary>
	public NPCFixedAttribute fixedAttribute = new NPCFixedAttribute();
	
	/// <summary>
	/// Backing fields for the clamped properties below, which all hold values in [-100, 100].
	/// GetStrongestAttribute reads these fields directly.
	/// </summary>
	private int m_Social;
	private int m_Confidence;
	private int m_Altruism;
	private int m_Health;
	private int m_Happiness;
	private int m_Inspiration;
	private int m_Bigotry;
	private int m_Chattiness;
	private int m_Quirkiness;
	private int m_Fickleness;
	private int m_Vanity;
	
	public CharacterSpacebook mySpacebook;

	// Other Attribs
	public int CharismaRank;
	public int CharismaXP; // distance to next rank
	/// <summary>
	/// Cached result of CalcCharismaNeeded for the current rank. CharismaXP counts up toward it,
	/// and the surplus carries into the next rank.
	/// </summary>
	public int CharismaXPNeeded;
	public int CurrentLocation;
	/// <summary>
	/// Starting balance. It is changed only through GainKarmaCreds, SpendKarmaCreds,
	/// RewardKarmaCreds and BuyItem, and SpendKarmaCreds can take it below zero.
	/// </summary>
	public int WealthKarmaCreds = 100;
	
	// appointment and request vars
	public List<SentFriendRelationshipRequest> sentFriendReqs = new List<SentFriendRelationshipRequest>(); 
	public List<SentFriendRelationshipRequest> sentRelationshipReqs = new List<SentFriendRelationshipRequest>(); 
	
	public List<int> pendingFriendReqs = new List<int>(); // ideally these would reference NPCs
	public List<int> pendingRelationshipReqs = new List<int>(); // ideally these would reference NPCs
	public List<int> LikesGivenToday = new List<int>();
	
	// Personal attributes
	[XmlArray("CharacterAssets"),XmlArrayItem(typeof(CharacterAsset),ElementName="Asset")]
	public List<CharacterAsset> myAssets = new List<CharacterAsset>();
	
	[XmlArray("Jobs"),XmlArrayItem(typeof(CharacterJob),ElementName="Job")]
	public List<CharacterJob> myJobs = new List<CharacterJob>();
	
	/// <summary>
	/// Full per-event log, filled only for the player by AddAdjustment. Each AdjustmentID is the
	/// list count plus one at the time of insertion.
	/// </summary>
	[XmlArray("Adjustments"),XmlArrayItem(typeof(Adjustment),ElementName="Adjustment")]
	public List<Adjustment> myAdjustments = new List<Adjustment>();
	/// <summary>
	/// Per-day totals keyed by TypeField plus TypeID. A repeat of the same pair adds its value to
	/// the existing entry instead of appending a new one.
	/// </summary>
	[XmlArray("DailyAdjustments"),XmlArrayItem(typeof(Adjustment),ElementName="DailyAdjustment")]
	public List<Adjustment> myDailyAdjustments = new List<Adjustment>();
	
	
	[XmlArray("Skills"),XmlArrayItem(typeof(CharacterSkill),ElementName="Skill")]
	public List<CharacterSkill> mySkills = new List<CharacterSkill>();

	[XmlArray("Interests"),XmlArrayItem(typeof(CharacterInterest),ElementName="Interest")]
	public List<CharacterInterest> myInterests = new List<CharacterInterest>();

	[XmlArray("Aspirations"),XmlArrayItem(typeof(CharacterAspiration),ElementName="Aspiration")]
	public List<CharacterAspiration> myAspirations = new List<CharacterAspiration>();
	

	// usable list of events; emptied on day change
	[XmlArray("MyEvents"),XmlArrayItem(typeof(CharacterEvent),ElementName="Event")]
	public List<CharacterEvent> myEvents = new List<CharacterEvent>();
	
	/// <summary>
	/// Rolling window of at most three recent activities, trimmed oldest-first by
	/// AddToMyEventsRecord.
	/// </summary>
	[XmlArray("MyLastEventsToday"),XmlArrayItem(typeof(CharacterEventToday),ElementName="Event")]
	public List<CharacterEventToday> myLastEvents = new List<CharacterEventToday>();
	
	/// <summary>
	/// One entry per other character, with mentionedTimes counting repeat sightings. Filled by
	/// AddCharacterSeenToday, which ignores this character's own ID.
	/// </summary>
	[XmlArray("PeopleSeenToday"),XmlArrayItem(typeof(CharacterSeenToday),ElementName="NPC")]
	public List<CharacterSeenToday> peopleSeenToday= new List<CharacterSeenToday>();
	
	/// <summary>
	/// Selects the "_tmp" variant of the profile picture file in LoadProfileTextureIntoMemory.
	/// </summary>
	public bool isTmp;
	public bool isDead;
	public bool SpecialCharacter;
	public bool AllowedOmegaBar;
	// end personal attributes
	
	private Texture2D mCharacterPic;
	// this one is the real deal:
	private Material mCharacterPicMat;
	
	/// <summary>
	/// The Snow species gets an alternative phrase; every other SpeciesID gets the default.
	/// </summary>
	public string feelingString {
		get{
			if(SpeciesID != (int)SpeciesType.Snow){ return " IS FEELING "; }
			else{ return " IS APPROXIMATING FEELING "; }
		}
	}
	
	/// <summary>
	/// Ticket ownership is asset 36 with quantity at least 1, the same asset ID that BuyItem
	/// refuses to sell to non-special NPCs.
	/// </summary>
	public bool HasTicket {
		get{
			return CheckAssetOwnership(36);
		}
	}
	
	/// <summary>
	/// Career plus charisma rank, capped at 14. With CareerRank 9 and CharismaRank 7, for example,
	/// the sum of 16 reports as 14. There is no lower bound.
	/// </summary>
	public int TotalRank {
		get{
			int tmpRank = CareerRank + CharismaRank;
			if(tmpRank >= 14) {
				tmpRank = 14;
			}
			return tmpRank;
		}
	}
	
	/// <summary>
	/// The XP gain grows with rank: floor((CharismaRank + 1) * magnitude). At rank 2 with magnitude
	/// 5 that is 15. The player's adjustment log records the unscaled magnitude, not the 15.
	/// </summary>
	public void AddCharismaXP(double magnitude, string reason){
		CharismaXP = CharismaXP + (int)Math.Floor((CharismaRank + 1)*magnitude);
		if(ID == 0 && GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.gainedCharisma){
			GameMain.Instance.tutorialController.ShowStep_gainedCharisma();
		}
		if (ID == 0){
			AddAdjustment("Charisma",0,magnitude,reason);
		}
		CheckCharismaChange();
	}
	
	/// <summary>
	/// Threshold for leaving the current rank: ((rank + 1) * 8) squared. Rank 0 needs 64, rank 1
	/// needs 256 and rank 6 needs 3136.
	/// </summary>
	public int CalcCharismaNeeded(){
		return (int) Math.Pow((CharismaRank+1)*8,2);
	}
	/// <summary>
	/// Moves at most one rank per call in either direction and returns true when the rank or XP was
	/// reset. At rank 7 or above it returns false and changes nothing, so XP keeps accumulating
	/// without further rank-ups.
	/// </summary>
	public bool CheckCharismaChange(){
		CharismaXPNeeded = CalcCharismaNeeded();
		if(CharismaRank < 7){
			if(CharismaXP >= CharismaXPNeeded){
				CharismaRank = CharismaRank + 1;
				CharismaXP = CharismaXP - CharismaXPNeeded;
				CharismaXPNeeded = CalcCharismaNeeded();
				if(ID == 0){
					// The voice-over source is looked up by GameObject name and handed to the
					// popup, so a scene object with that exact name must exist for the player's
					// rank-up.
					AudioSource src = GameObject.Find(VOManager.VOFiles.increasedCharismaRank.ToString()).GetComponent<AudioSource>();
				
					GameMain.Instance.guiController.windows.CreateOverlayPopup("YOUR CHARISMATIC STANDING HAS INCREASED!","NEW CHARISMA RANK: " + CharismaRank + "\nYOUR TOTAL RANK IS NOW " + TotalRank + "\nPLEASE CHECK THE S.H.O.P. AND SPACEBOOK EVENTS FOR NEW ITEMS.",false,src);
					
					AudioSource triumphSound = GameObject.Find("Triumph3").GetComponent<AudioSource>();
					triumphSound.Play();
					if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.levelledCharisma){
						GameMain.Instance.tutorialController.ShowStep_levelledCharisma();
					}
				}
				return true;
			} else if (CharismaXP < 0){
				if(CharismaRank > 0){
					CharismaRank = CharismaRank - 1;
					CharismaXPNeeded = CalcCharismaNeeded();
					CharismaXP = CharismaXPNeeded + CharismaXP;
					return true;
				} else {
					// At rank 0 there is nothing to drop to, so a negative balance is simply reset
					// to zero XP.
					CharismaRank = 0;
					CharismaXP = 0;
					CharismaXPNeeded = CalcCharismaNeeded();
					return true;
				}
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Cases 10 to 14 share one text. Because TotalRank is capped at 14, the default case is
	/// reached only for negative totals.
	/// </summary>
	public string GetTotalRankText(){
		switch(TotalRank){
		case 0:
			return "IS DEFINITELY A NOBODY.";
		case 1:
			return "IS RECOGNIZED BY THE MAINTENANCE DROIDS.";
		case 2:
			return "IS SOMETIMES REMEMBERED BY THEIR SUPERIORS";
		case 3:
			return "ISN'T NECESSARILY HATED BY EVERYBODY.";
		case 4:
			return "IS USUALLY REGARDED AS ACCEPTABLE.";
		case 5:
			return "IS CONSIDERED A FRIEND BY SOME.";
		case 6:
			return "IS BEGINNING TO GAIN SOME POPULARITY.";
		case 7:
			return "IS GENERALLY WELL-LIKED";
		case 8:
			return "IS WELL-KNOWN ON THE STATION.";
		case 9:
			return "IS WIDELY REGARDED AS AN AMIABLE INDIVIDUAL.";
		case 10:
			return "IS BASICALLY EVERYONE'S FAVORITE PERSON.";
		case 11:
			return "IS BASICALLY EVERYONE'S FAVORITE PERSON.";
		case 12:
			return "IS BASICALLY EVERYONE'S FAVORITE PERSON.";
		case 13:
			return "IS BASICALLY EVERYONE'S FAVORITE PERSON.";
		case 14:
			return "IS BASICALLY EVERYONE'S FAVORITE PERSON.";
		default:
			return "ERROR: CHARISMA RANK IS "+CharismaRank + " [DEBUG: " + CharismaXP + " / " + CharismaXPNeeded + " XP]";
		}
	}
	
	/// <summary>
	/// When no job is marked current, myJob is null and the member access throws. The exception is
	/// caught and logged, and the rank reads as 0.
	/// </summary>
	public int CareerRank {
		get{
			int tmp = 0;
			try{
				tmp = myJob.ThisJobRank;
			} catch(Exception exc) {
					Debug.Log("Throwing exception getting career rank "+exc+" for Character "+GetFullName()+" whose job is "+myJob);
			}
			return tmp;
		}
	}
	
	/// <summary>
	/// Every attribute setter below clamps to [-100, 100] before storing. Setting Social to 130
	/// stores 100, and setting it to -250 stores -100.
	/// </summary>
	public int Social {
		get{ return m_Social;}
		set{
			if(value > 100){
				value = 100;
			} else if (value < -100){
				value = -100;
			}
			m_Social = value;
		}
	}
	
	public int Confidence {
		get{ return m_Confidence;}
		set{
			if(value > 100){
				value = 100;
			} else if (value < -100){
				value = -100;
			}
			m_Confidence = value;
		}
	}
	
	public int Altruism {
		get{ return m_Altruism;}
		set{
			if(value > 100){
				value = 100;
			} else if (value < -100){
				value = -100;
			}
			m_Altruism = value;
		}
	}
	
	public int Health {
		get{ return m_Health;}
		set{
			if(value > 100){
				value = 100;
			} else if (value < -100){
				value = -100;
			}
			m_Health = value;
		}
	}
	
	public int Happiness {
		get{ return m_Happiness;}
		set{
			if(value > 100){
				value = 100;
			} else if (value < -100){
				value = -100;
			}
			m_Happiness = value;
		}
	}
	
	public int Inspiration {
		get{ return m_Inspiration;}
		set{
			if(value > 100){
				value = 100;
			} else if (value < -100){
				value = -100;
			}
			m_Inspiration = value;
		}
	}
	
	/// <summary>
	/// The fixed-attribute values use the same [-100, 100] clamp as the variable ones above.
	/// </summary>
	public int Bigotry {
		get{ return m_Bigotry;}
		set{
			if(value > 100){
				value = 100;
			} else if (value < -100){
				value = -100;
			}
			m_Bigotry = value;
		}
	}
	
	public int Chattiness {
		get{ return m_Chattiness;}
		set{
			if(value > 100){
				value = 100;
			} else if (value < -100){
				value = -100;
			}
			m_Chattiness = value;
		}
	}
	
	public int Quirkiness {
		get{ return m_Quirkiness;}
		set{
			if(value > 100){
				value = 100;
			} else if (value < -100){
				value = -100;
			}
			m_Quirkiness = value;
		}
	}
	
	public int Fickleness {
		get{ return m_Fickleness;}
		set{
			if(value > 100){
				value = 100;
			} else if (value < -100){
				value = -100;
			}
			m_Fickleness = value;
		}
	}
	
	public int Vanity {
		get{ return m_Vanity;}
		set{
			if(value > 100){
				value = 100;
			} else if (value < -100){
				value = -100;
			}
			m_Vanity = value;
		}
	}

	[XmlIgnore]
	public Texture characterPic{
		// Null until LoadProfileTextureIntoMemory has run for this character. The getter only logs
		// in that case and still returns null.
		get{
			if(mCharacterPic == null){
				Debug.Log("ERROR: For some reason, pic is null for ID:"+ID+" "+isTmp);
			}
			return mCharacterPic;
		}
	}
	
	[XmlIgnore]
	public Material characterPicMat{
		get{
			if(mCharacterPicMat == null){
				Debug.Log("ERROR: For some reason, mat is null for ID:"+ID+" "+isTmp);
			}
			return mCharacterPicMat;
		}
	}
	
	/// <summary>
	/// Coroutine that does all of its loading synchronously and yields once at the end. It fills
	/// both mCharacterPic and mCharacterPicMat.
	/// </summary>
	public IEnumerator LoadProfileTextureIntoMemory(string savepath)
	{
		string url = savepath+"/ProfilePics/"+ID+".png";
		// Temporary characters read "<ID>_tmp.png" instead of "<ID>.png".
		if(isTmp){ url = savepath+"/ProfilePics/"+ID+"_tmp.png";}
		FileStream fs;
		try{
			fs = new FileStream(url,FileMode.Open,FileAccess.Read);
		} catch(FileNotFoundException exc){
			Debug.Log(exc);
			CreateProfilePic pic = new CreateProfilePic();
			string path = savepath + "/ProfilePics/"+ID;
			pic.Generate(path,Gender,SpeciesID);
			url = path+".png";
			fs = new FileStream(url,FileMode.Open,FileAccess.Read);
		}
		
		byte[] imageData = new byte[fs.Length];
		fs.Read(imageData,0,(int) fs.Length);
		fs.Close();
		// Each character gets its own Material copied from the shared template, so changing
		// mainTexture here does not touch other characters' pictures.
		Material template = (Material) Resources.Load("ProfilePictures/ProfilePic");
		Material mat = new Material(template);
		// The 128x128 size is only the initial allocation; Unity's LoadImage resizes the texture
		// to match the PNG data.
		mCharacterPic = new Texture2D(128,128);
		mCharacterPic.filterMode = FilterMode.Bilinear;
		mCharacterPic.LoadImage(imageData);
		mat.mainTexture = mCharacterPic;
		mCharacterPicMat = mat;
		yield return null;
	}
	
	/// <summary>
	/// A private flag always wins. Values strictly between 0.5 and 1 read as "female (nonbinary)"
	/// for the player and plain "female" for NPCs; 0.7 gives one or the other depending on ID.
	/// Exactly 0.5 gives "bigender / nonbinary", and values outside [0, 1] fall through to
	/// "private".
	/// </summary>
	[XmlIgnore]
	public String GenderLabel {
		get{
			if(GenderPrivate){ return "private";
			} else if (Gender > 0.5f && Gender < 1f){ 
				if (ID == 0){
					return "female (nonbinary)";
				} else {
					return "female";
				}
			} else if (Gender < 0.5f && Gender > 0f){ 
				if (ID == 0){
					return "male (nonbinary)";
				}  else {
					return "male";
				}
			} else if (Gender == 1f) {
				return "female";
			} else if (Gender == 0f) {
				return "male";
			} else if (Gender == 0.5f) {
				return "bigender / nonbinary";
			} else {
				return "private";
			}
		}
	}
	
	/// <summary>
	/// Unlike GenderLabel, this uses 0.1 and 0.9 as cut-offs and makes no player/NPC distinction.
	/// For example 0.95 gives "female", 0.3 gives "male (nonbinary)" and 0.05 gives "male".
	/// </summary>
	[XmlIgnore]
	public String GenderLabelDetailed {
		get{
			if(GenderPrivate){ return "private";
			} else if (Gender > 0.5f && Gender < 0.9){ 
				return "female (nonbinary)";
			} else if (Gender < 0.5f && Gender > 0.1){ 
				return "male (nonbinary)";
			} else if (Gender >= 0.9) {
				return "female";
			} else if (Gender <= 0.1) {
				return "male";
			} else if (Gender == 0.5f) {
				return "bigender / nonbinary";
			} else {
				return "private";
			}
		}
	}
	
	
	/// <summary>
	/// Any value other than 0, 1 or 2 reads as "None".
	/// </summary>
	[XmlIgnore]
	public String InterestedInLabel {
		get{
			if(InterestedIn == 0){ return "All"; }
			else if(InterestedIn == 1){return "Male"; }
			else if(InterestedIn == 2){ return "Female"; }
			else { return "None"; }
		}
	}
	
	/// <summary>
	/// Looks up the species table by SpeciesID on every call and upper-cases the name.
	/// </summary>
	[XmlIgnore]
	public String SpeciesLabel {
		get{
			string tmp = GameMain.Instance.speciesList.getSpecies(SpeciesID).SpeciesName.ToUpper();
			return tmp;
		}
	}
	
	
	
	/// <summary>
	/// Only penalties scale, by a factor of 1 + TotalRank / 3 using integer division. A -10 reward
	/// at TotalRank 7 becomes -10 * 3 = -30, while at TotalRank 2 it stays -10. Positive rewards
	/// are returned unchanged.
	/// </summary>
	public int ScaledAttribute(int rewardValue){
		int newVal = rewardValue;
		if (TotalRank > 0){
			if(rewardValue < 0){ // removal is scaled up
				newVal = (int) Math.Floor((double) (rewardValue*(1+TotalRank/3)));
			} else {
				newVal = rewardValue;
			}
		}
		return newVal;
	}
	
	/// <summary>
	/// A null or empty LastName yields just the first name with no trailing space.
	/// </summary>
	public string GetFullName(){
		if(LastName != null && LastName != string.Empty){
			return FirstName + " " + LastName;
		} else {
			return FirstName;
		}
	}
	
	/// <summary>
	/// Picks the variable attribute with the largest magnitude. Ties are broken uniformly at
	/// random.
	/// </summary>
	public VariableAttribIndex GetStrongestAttribute(){
		
		// Squaring compares magnitudes regardless of sign, so Happiness -80 (6400) beats Social 50
		// (2500).
		int[] vals = new int[6]{(m_Happiness*m_Happiness), (m_Social*m_Social), (m_Confidence*m_Confidence), (m_Altruism*m_Altruism), (m_Health*m_Health), (m_Inspiration*m_Inspiration)};
		int record = 0;
		List<int> topIndices = new List<int>();
		for (int i=0; i< 6; i++){
			// record starts at 0, so attributes that are all zero tie and all six become
			// candidates.
			if(vals[i] > record){
				record = vals[i];
				topIndices.Clear();
				topIndices.Add(i);
			} else if(vals[i] == record){
				topIndices.Add(i);
			}
		}
		// Random.Range with int bounds excludes the upper bound, so every tied index can be
		// chosen.
		VariableAttribIndex output = (VariableAttribIndex) topIndices[UnityEngine.Random.Range(0,topIndices.Count)];
		return output;
	}
	
	/// <summary>
	/// Returns the first record flagged IsCurrentJob, or null when none is. Several callers
	/// dereference the result directly.
	/// </summary>
	[XmlIgnore]
	public CharacterJob myJob {
		get{
			for(int i=0; i< myJobs.Count; i++) {
				if(myJobs[i].IsCurrentJob){
					return myJobs[i];
				}
			}
			return null;
		}
	}
	
	// If accepted is passed in as true, every other job record is set to not current
	public CharacterJob AddUpdatePersonalJobRecord(int jobID, bool accepted){
		// If several records share the jobID, the last one found is used. A rejection only raises
		// TimesRejected, which ApplyForPromotion uses to escalate its penalties.
		CharacterJob tmpjob = null;
		for(int i=0;i<myJobs.Count; i++){
			if(myJobs[i].JobID == jobID){
				tmpjob = myJobs[i];
			}
		}
		if(tmpjob == null){
			tmpjob = new CharacterJob(jobID);
			myJobs.Add(tmpjob);
		}
		
		if(!accepted){
			tmpjob.TimesRejected++;
		} else if(accepted){
			for(int i=0;i<myJobs.Count; i++){
				myJobs[i].IsCurrentJob = false;
			}
			tmpjob.IsCurrentJob = true;
		}
		
		
		return tmpjob;
	}
	
	/// <summary>
	/// True when any job record at or above the given rank is mastered. DoRequirements uses this
	/// for "Job" requirements, passing the requirement's ID as the rank.
	/// </summary>
	public bool MasterOfRankJob(int rank){
		for(int i=0;i<myJobs.Count; i++){
			if(myJobs[i].ThisJobRank >= rank && myJobs[i].isMaster){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first record with this JobID, or null when the character has never had one.
	/// </summary>
	public CharacterJob getMyJobRecord(int jobID){
		for(int i=0;i<myJobs.Count; i++){
			if(myJobs[i].JobID == jobID){
				return myJobs[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Compares this character's preference against the target's Gender value only.
	/// </summary>
	public bool CheckRomanticPreference(Character target){
		return CheckRomanticPreference(target.Gender);
	}
	
	/// <summary>
	/// Exactly 0.5 satisfies neither the male preference (1) nor the female preference (2), so such
	/// a candidate matches only the universal preference (0).
	/// </summary>
	public bool CheckRomanticPreference(float Gender){
		switch(InterestedIn){
			case 0: return true; // Universal preference - any romantic candidate
			case 1: 
				if(Gender < 0.5f){
					return true;
				} else {
					return false;
				}
			case 2: 
				if(Gender > 0.5f){
					return true;
				} else {
					return false;
				}
			case -1: return false; // Monogamous. Should not be dating anyone.
			default: return false; // Just in case
		}
	}
	
	public void AdjustVariableAttribute(VariableAttribIndex id, int val, string reason){
		AdjustVariableAttribute((int)id, val, reason);
	}
	
	/// <summary>
	/// Adds val to the chosen attribute through the clamping setters. Unknown IDs change nothing.
	/// </summary>
	public void AdjustVariableAttribute(int id, int val, string reason){
		// The 1.5 factor goes through Convert.ToInt32, which rounds halves to even: 5 becomes 8
		// and 3 becomes 4.
		if(fixedAttribute.Attrib == FixedAttribIndex.Fickleness){
			val = System.Convert.ToInt32(val*1.5f);
		}
		switch((VariableAttribIndex)id){
			case VariableAttribIndex.Happiness:
				Happiness = Happiness + val;
				break;
			case VariableAttribIndex.Confidence:
				Confidence = Confidence + val;
				break;
			case VariableAttribIndex.Social:
				Social = Social + val;
				break;
			case VariableAttribIndex.Inspiration:
				Inspiration = Inspiration + val;
				break;
			case VariableAttribIndex.Altruism:
				Altruism = Altruism + val;
				break;
			case VariableAttribIndex.Health:
				Health = Health + val;
				break;
			default:
				break;
		}
		// HACK - Assuming this only displays happiness and health in the PID
		if(ID == 0 && (id == (int)VariableAttribIndex.Happiness || id == (int)VariableAttribIndex.Health)){
			// The panel and the log receive the delta after the Fickleness scaling but before
			// clamping, so they can show more than the attribute actually moved.
			GameMain.Instance.peripheralInfoPanel.AdjustAttributeDisplay(id, val);
			AddAdjustment("Attribute", id, val, reason);
		}
	}
	
	/// <summary>
	/// Does nothing for NPCs. For the player it appends to the full log and merges into the daily
	/// totals, stamping entries with the station clock.
	/// </summary>
	public void AddAdjustment(string type, int type_id, double val, string reason){
		if(ID == 0){
			Adjustment newAdjustment = new Adjustment();
			newAdjustment.AdjustmentID = myAdjustments.Count+1;
			newAdjustment.TypeField = type;
			newAdjustment.TypeID = type_id;
			newAdjustment.Value = val;
			newAdjustment.Reason = reason;
			newAdjustment.Timestamp = GameMain.Instance.theStation.stationTime;
			myAdjustments.Add(newAdjustment);
			// If two daily entries were ever to share a type pair, every matching one is
			// incremented. The first entry's Reason and Timestamp are kept, and later ones only
			// add to Value.
			bool recordFound = false;
			foreach(Adjustment adj in myDailyAdjustments){
				if(adj.TypeField == type && adj.TypeID == type_id){
					adj.Value = adj.Value + val;
					recordFound = true;
				}
			}
			if(!recordFound){
				Adjustment newAdj = new Adjustment();
				newAdj.AdjustmentID = myDailyAdjustments.Count+1;
				newAdj.TypeField = type;
				newAdj.TypeID = type_id;
				newAdj.Value = val;
				newAdj.Reason = reason;
				newAdj.Timestamp = GameMain.Instance.theStation.stationTime;
				myDailyAdjustments.Add(newAdj);
			}
		}
	}
	
	/// <summary>
	/// Returns -1 for indices outside the six variable attributes. The enum overload below behaves
	/// identically.
	/// </summary>
	public int getAttributeValue(int n){
		switch((VariableAttribIndex)n){
		case VariableAttribIndex.Health:
			return Health;
		case VariableAttribIndex.Happiness:
			return Happiness;
		case VariableAttribIndex.Altruism:
			return Altruism;
		case VariableAttribIndex.Confidence:
			return Confidence;
		case VariableAttribIndex.Inspiration:
			return Inspiration;
		case VariableAttribIndex.Social:
			return Social;
		default:
			return -1;
		}
	}
	
	public int getAttributeValue(VariableAttribIndex index){
		switch(index){
		case VariableAttribIndex.Health:
			return Health;
		case VariableAttribIndex.Happiness:
			return Happiness;
		case VariableAttribIndex.Altruism:
			return Altruism;
		case VariableAttribIndex.Confidence:
			return Confidence;
		case VariableAttribIndex.Inspiration:
			return Inspiration;
		case VariableAttribIndex.Social:
			return Social;
		default:
			return -1;
		}
	}
	
	/// <summary>
	/// Picks uniformly from the up-to-three recent activities, or returns null when there are none.
	/// </summary>
	public CharacterEventToday GetRandomActivityFromToday(){
		if(myLastEvents.Count > 0){
			int rando = UnityEngine.Random.Range(0,myLastEvents.Count);
			return myLastEvents[rando];
		} else {
			return null;
		}
	}
	
	/// <summary>
	/// The parameter shadows the field, so this.ID distinguishes self from the character being
	/// recorded.
	/// </summary>
	public void AddCharacterSeenToday(int ID){
		bool alreadySeen = false;
		if(ID == this.ID){ return; }
		foreach(CharacterSeenToday person in peopleSeenToday){
			if(person.ID == ID){ 
				alreadySeen = true;
				 person.mentionedTimes = person.mentionedTimes + 1;
			}
		}
		if(!alreadySeen){
			peopleSeenToday.Add(new CharacterSeenToday(ID));
		}
	}
	
	public CharacterSeenToday GetCharacterSeenToday(int ID){
		foreach(CharacterSeenToday person in peopleSeenToday){
			if(person.ID == ID){
				return person;
			}
		}
		return null;
	}
	
	
	
	
	
	/// <summary>
	/// If the first pick has been mentioned 8 or more times, a single re-roll is made and returned
	/// whatever its count, so the same person can come back.
	/// </summary>
	public CharacterSeenToday GetRandomPersonFromToday(){
		if(peopleSeenToday.Count > 0){
			int rando = UnityEngine.Random.Range(0,peopleSeenToday.Count);
			if(peopleSeenToday[rando].mentionedTimes < 8){
				return peopleSeenToday[rando];
			} else {
				int newrand = UnityEngine.Random.Range(0,peopleSeenToday.Count);
				return peopleSeenToday[newrand];
			}
		} else {
			return null;
		}
	}
	
	//A simple return with a default value
	public int GetSkillLevel(int skillID){
		// Returns the level of the first matching skill record, and 0 when the skill was never
		// recorded.
		for(int i=0; i< mySkills.Count; i++){
			if(mySkills[i].SkillID == skillID){
				return mySkills[i].SkillLevel;
			}
		}	
		// at this point we haven't found any, so...
		return 0;
	}
	
	public bool DoRequirements(List<Require> requirements){
		return DoRequirements(requirements, false);
	}
	
	/// <summary>
	/// Two modes. Normally every requirement must count as met; a null list fails and an empty list
	/// passes, since 0 &gt;= 0. With skillRankInterestOnly, only Skill, Job and Interest
	/// requirements can count, and one success is enough, so an empty list fails.
	/// </summary>
	public bool DoRequirements(List<Require> requirements, bool skillRankInterestOnly){
		int met = 0;
    	if(requirements != null){
			foreach(Require require in requirements){
				switch(require.Type){
					case "Gender":
						// Math.Round rounds halves to even, so a Gender of 0.5 counts as 0 and 0.6
						// counts as 1.
						if(require.Value == Convert.ToInt32(Math.Round(Gender)) && !skillRankInterestOnly){
							met++;
						}
						break;
					case "Species":
						// Value 1 requires the species ID to match, and Value 0 requires it to
						// differ. Any other Value never counts.
						if(require.Value == 1){
							if(require.ID == SpeciesID && !skillRankInterestOnly){ met++; }
						} else if(require.Value == 0){
							if(require.ID != SpeciesID && !skillRankInterestOnly){ met++; }
						}
						break;
					case "Skill":
						foreach(CharacterSkill skill in mySkills){
							if(skill.SkillID == require.ID && skill.SkillLevel >= require.Value){
								met++;
							}
						}
						break;
					case "Attribute":
						// For the player only Health and Happiness are actually checked; any other
						// attribute requirement counts as met automatically in normal mode.
						if (ID == 0) {
							switch ((VariableAttribIndex)require.ID) {
							case VariableAttribIndex.Health:
								if (Health >= require.Value && !skillRankInterestOnly) { met++; }
								break;
							case VariableAttribIndex.Happiness:
								if (Happiness >= require.Value && !skillRankInterestOnly) { met++; }
								break;
							default: if (!skillRankInterestOnly){ met++; } break;
							}
						} else {
							switch ((VariableAttribIndex)require.ID) {
							case VariableAttribIndex.Health:
								if (Health >= require.Value && !skillRankInterestOnly) { met++; }
								break;
							case VariableAttribIndex.Happiness:
								if (Happiness >= require.Value && !skillRankInterestOnly) { met++; }
								break;
							case VariableAttribIndex.Altruism:
								if (Altruism >= require.Value && !skillRankInterestOnly) { met++; }
								break;
							case VariableAttribIndex.Confidence:
								if (Confidence >= require.Value && !skillRankInterestOnly) { met++; }
								break;
							case VariableAttribIndex.Inspiration:
								if (Inspiration >= require.Value && !skillRankInterestOnly) { met++; }
								break;
							case VariableAttribIndex.Social:
								if (Social >= require.Value && !skillRankInterestOnly) { met++; }
								break;
							default:
								break;
							}
						}
						break;
					case "Job":
						// Master of the required job
						if(MasterOfRankJob(require.ID)){
							met++;
						}
						break;
					case "Asset":
						foreach(CharacterAsset asset in myAssets){
							if(asset.AssetID == require.ID && !skillRankInterestOnly){
								met++;
							}
						}
						break;
					case "Interest":
						// Passes only when the interest is among the three highest-valued
						// interests from GetTopInterests.
						if(IsTopInterest(require.ID)) {
							met++;
						}
						break;
					default:
						break;
				}
			}
			// Requirement types not handled above never increment met, so in normal mode a list
			// containing one always fails.
			if(!skillRankInterestOnly) {
				if(met >= requirements.Count){ 
						return true; 
				} else {
					return false;
				}
			} else {
				if(met > 0) { return true; }
				else {
					return false;
				}
			}
    	} else {
    		return false;
    	}	
    }
	
	/// <summary>
	/// Uses full strength (percentage 1) with penalty scaling on.
	/// </summary>
	public string DoRewards(List<Reward> rewards, string reason){
		return DoRewards(1.0f,rewards,reason,true);
	}
	
	/// <summary>
	/// Applies each reward and builds the message with a newline before each part, so a non-empty
	/// result starts with "\n". Unknown reward types are skipped silently.
	/// </summary>
	public string DoRewards(double percentage, List<Reward> rewards, string reason, bool scale){
		string RewardsMsg = string.Empty;
		
		foreach(Reward reward in rewards){
			switch(reward.Type){
				case "Skill":
					RewardsMsg = RewardsMsg + "\n" + RewardSkill(percentage, reward, reason);
					break;
				case "Attribute":
					// NPCs take every attribute reward, while the player only takes Happiness and
					// Health ones; other attribute rewards for the player add nothing to the
					// message.
					bool receivesReward = false;
					if (0 != ID){
						receivesReward = true;
					} else if(reward.ID == (int)VariableAttribIndex.Happiness || reward.ID == (int)VariableAttribIndex.Health){
						receivesReward = true;
					}
					
					if (receivesReward){
						RewardsMsg = RewardsMsg + "\n" + RewardAttribute(percentage, reward, reason, scale);
					}
					break;
				case "Job":
					RewardsMsg = RewardsMsg + "\n" + RewardJobXP(percentage, reward, reason);
					break;
				case "KarmaCreds":
					RewardsMsg = RewardsMsg + "\n" + RewardKarmaCreds(percentage, reward, reason);
					break;
				case "Interest": 
					RewardsMsg = RewardsMsg + "\n" + RewardInterest(percentage, reward, reason);
					break;
				case "Charisma":
					RewardsMsg = RewardsMsg + "\n" + RewardCharisma(percentage, reward, reason);
					break;
				default:
					break;
			}
		}
			return RewardsMsg;
	}
	
	/// <summary>
	/// Adds to SkillXP only and never sets SkillLevel directly. A negative amount is clamped to 0,
	/// so skills cannot lose XP through this path.
	/// </summary>
	public void AddSkill(int skillID, int finalvalue, string reason){
		bool found = false;
		if(finalvalue < 0){
			finalvalue = 0;
		}
		foreach(CharacterSkill skill in mySkills){
			if(skillID == skill.SkillID){ 
				found = true;
				skill.SkillXP = skill.SkillXP + finalvalue;
			}
		}
		if(!found){
			CharacterSkill newSkill = new CharacterSkill();
			newSkill.SkillID = skillID;
			newSkill.SkillXP = finalvalue;
			mySkills.Add(newSkill);
		}
		if (ID == 0){
			AddAdjustment("Skill",skillID,finalvalue,reason);
		}
	}
	
	private string RewardSkill(double percentage, Reward reward, string reason){
		string tmpSkillname = GameMain.Instance.skills.SkillName(reward.ID);
		// Flooring means partial rewards round down: 15 at 0.5 gives 7.
		int finalvalue = (int)Math.Floor(reward.Value*percentage);
		AddSkill(reward.ID, finalvalue, reason);
		
		string output = "Skill update: "+ finalvalue + " " + tmpSkillname;
		return output;
	}
	
	/// <summary>
	/// Unlike AddSkill, a negative finalValue is not clamped, so interest values can go down.
	/// </summary>
	private string RewardInterest(double percentage, Reward reward, string reason){
		string tmpInterestname = GameMain.Instance.interests.getInterest(reward.ID).Name;
		bool found = false;
		int finalValue = (int)Math.Floor(reward.Value*percentage);
		foreach(CharacterInterest interest in myInterests){
			if(reward.ID == interest.InterestID){
				found = true;
				interest.Value = interest.Value + finalValue;
			}
		}
		if(!found){
			CharacterInterest newInterest = new CharacterInterest();
			newInterest.InterestID = reward.ID;
			newInterest.Value = finalValue;
			myInterests.Add(newInterest);
		}
		if (0 == ID){
			AddAdjustment("Interest",reward.ID,finalValue,reason);
		}
		string output = "Interest++ "+ tmpInterestname;
		return output;
	}
	
	/// <summary>
	/// Scaling happens before the percentage. For example, -10 at TotalRank 6 scales to -30; the
	/// sign check below then forces the percentage to 1, so the full -30 applies. A positive 20 at
	/// 0.5 gives 10.
	/// </summary>
	private string RewardAttribute(double percentage, Reward reward, string reason, bool scale){
		string attrName = CharacterSupportMethods.GetAttributeName(reward.ID);
		int value = reward.Value;
		if(scale){
			value = ScaledAttribute(reward.Value);
		}
		// The sign test uses the raw reward value, not the scaled one.
		if(reward.Value < 0) {  // Don't scale down the penalty for idle time
			percentage = 1.0f;
		}
		int finalvalue = (int)Math.Floor(value*percentage);
		AdjustVariableAttribute(reward.ID, finalvalue, reason);
		
		string output = "Attribute: "+ finalvalue + " " + attrName;
		return output;
	}
	
	private string RewardJobXP(double percentage, Reward reward, string reason) {
		string output = string.Empty;
		// ID -1 means whatever job is current; any other ID applies only when it equals the
		// current job's ID, and otherwise the message stays empty.
		if (reward.ID == -1 || reward.ID == myJob.JobID) { // modify current job
			int jobxpvalue = (int)Math.Floor(reward.Value*percentage);
			myJob.JobXP = myJob.JobXP + jobxpvalue;
			output = output + jobxpvalue + "  job experience!";
			if (0 == ID){
				AddAdjustment("Job",myJob.JobID,jobxpvalue,reason);
			}
		}
		return output;
	}
	
	private string RewardCharisma(double percentage, Reward reward, string reason) {
		int finalvalue = (int)Math.Floor(reward.Value*percentage);
		string output = "Charisma: "+ finalvalue;
		// The floored value goes through AddCharismaXP, which multiplies it again by CharismaRank
		// + 1.
		AddCharismaXP(finalvalue,reason);
		return output;
	}

	/// <summary>
	/// Adds the floored amount to the balance. The player's tutorial step on gaining credits fires
	/// here just as in GainKarmaCreds.
	/// </summary>
	protected string RewardKarmaCreds(double percentage, Reward reward, string reason) {
		int finalvalue = (int)Math.Floor(reward.Value*percentage);
		string output = "YOU EARN "+finalvalue+" Credits";
		WealthKarmaCreds += finalvalue;
		if (0 == ID){
			AddAdjustment("KarmaCreds",0,finalvalue,reason);
		}
		if(ID==0 && GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.gainedCredits) {
			GameMain.Instance.tutorialController.ShowStep_gainedCredits();
		}
		return output;
	}
	
	
	// Check to see if we've already send this request.
	public bool AddFriendRequest(int ID){
		// Returns false without changing the list when this ID is already pending, and true when
		// it was added.
		if(pendingFriendReqs.Contains(ID)){
			return false;
		} else {
			pendingFriendReqs.Add(ID);
			return true;
		}
		
	}
	
	/// <summary>
	/// Returns the first event with this EventID, or null.
	/// </summary>
	public CharacterEvent GetCharacterEvent(int ID){
		foreach(CharacterEvent charevent in myEvents){
			if(ID == charevent.EventID){
				return charevent;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Marks every event matching the ID as responded and records the answer. It always returns
	/// true, even when no event matched.
	/// </summary>
	public bool ProcessInvitation(int charEventID, bool accepted){
		for(int i=0; i<myEvents.Count; i++){
			if(charEventID == myEvents[i].EventID){
				myEvents[i].Responded = true;
				int hostID = GameMain.Instance.events.getEvent(charEventID).HostedBy;
				if(accepted) {
					myEvents[i].Accepted = true;
					// The player accepting resets the host's running count of player refusals.
					if(this == GameMain.Instance.thePlayer){ 
						GameMain.Instance.npcs.GetNPC(hostID).RejectedByPlayer = 0; 
					}
				} else {
					// Currently, if the host rejected someone they invited personally, we don't try to smooth it over
					if(hostID != ID) {
						// The refusal count is raised before it is used, so the player's first
						// refusal costs -10 relationship strength, the second -20, and so on. An
						// NPC's refusal always costs -10.
						if(this == GameMain.Instance.thePlayer) {
							GameMain.Instance.npcs.GetNPC(hostID).RejectedByPlayer = GameMain.Instance.npcs.GetNPC(hostID).RejectedByPlayer + 1;
							Relationship r = GameMain.Instance.relationships.GetRelationship(hostID, ID);
							r.AdjustStrength(-10*GameMain.Instance.npcs.GetNPC(hostID).RejectedByPlayer,"You turned down an event.",ID,true);
						} else {
							Relationship r = GameMain.Instance.relationships.GetRelationship(hostID,ID);
							r.AdjustStrength(-10,"They turned down an event.",ID,true);
						}
					}
					myEvents[i].Accepted = false;
				}
			}
		}
		return true;
	}
	
	// If the person we're looking for has reciprocated, 
	// the SentFriendRelationshipRequest will be returned.
	public SentFriendRelationshipRequest GetSentFriendRequest(int id){
		foreach(SentFriendRelationshipRequest sfr in sentFriendReqs) {
			if(sfr.SeekingFriendID == id){ return sfr; }
		}
		return null;
	}
	
	/// <summary>
	/// Same lookup as GetSentFriendRequest, over the relationship request list.
	/// </summary>
	public SentFriendRelationshipRequest GetSentRelationshipRequest(int id){
		foreach(SentFriendRelationshipRequest sfr in sentRelationshipReqs) {
			if(sfr.SeekingFriendID == id){ return sfr; }
		}
		return null;
	}
	
	
	/// <summary>
	/// Asks the relationship store for this character's friend IDs on every call.
	/// </summary>
	public bool IsSpacebookFriendsWith(int testID){
		List<int> testContactIDs = GameMain.Instance.relationships.GetSpacebookFriendIDsFor(ID);
		if(testContactIDs.Contains(testID)){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Sorts ascending by Value and keeps the last three, giving the three highest in ascending
	/// order. Values 5, 20, 10, 40 give 10, 20, 40. With fewer than three interests, all are
	/// returned.
	/// </summary>
	public List<CharacterInterest> GetTopInterests(){
		List<CharacterInterest> topInterests;
		topInterests = myInterests.OrderBy(o => o.Value).ToList(); 
		if(topInterests.Count >= 3){
			topInterests = topInterests.Skip(Math.Max(0, topInterests.Count() - 3)).Take(3).ToList();
		}
		return topInterests;
	}
	
	/// <summary>
	/// Scans all returned top interests rather than stopping at the first hit; the result is true
	/// if any match.
	/// </summary>
	public bool IsTopInterest(int InterestID){
		List<CharacterInterest> topInterests = GetTopInterests();
		bool isFound = false;
		foreach(CharacterInterest citem in topInterests){
			if(citem.InterestID == InterestID){
				isFound = true;	
			}
		}
		return isFound;
	}

	/// <summary>
	/// Appends, then drops the oldest entry, so at most three remain. It always returns true.
	/// </summary>
	public bool AddToMyEventsRecord(CharacterEventToday newEvent){
		this.myLastEvents.Add(newEvent);
		if(myLastEvents.Count > 3){
			myLastEvents.RemoveAt(0);
		}
		return true;
	}
	
	public bool CheckAssetOwnership(int assetID){
		return CheckAssetOwnership(assetID, 1);
	}
	
	// if they have at least the amount of this item don't buy it again
	public bool CheckAssetOwnership(int assetID, int amount){
		// True only when one record for the asset holds at least the given quantity.
		foreach(CharacterAsset asset in myAssets){
			if(asset.AssetID == assetID && asset.Quantity >= amount) {
				return true;
			}
		}		
		return false;
	}
	
	/// <summary>
	/// Returns the first owned record for the asset, or null.
	/// </summary>
	public CharacterAsset GetMyAsset(int assetID){
		foreach(CharacterAsset asset in myAssets){
			if(asset.AssetID == assetID) {
				return asset;
			}
		}		
		return null;
	}
		
	/// <summary>
	/// Only tests the balance and never deducts. A balance of 50 allows a cost of 50 but not 51.
	/// The notice popup appears only for the player and only when showdialog is true.
	/// </summary>
	public bool CheckKarmaCredsPurchase(int amount, bool showdialog = true){
		if(WealthKarmaCreds - amount >= 0){
			return true;	
		}
		if(ID == 0 && showdialog){
			GameMain.Instance.guiController.windows.CreateNoticePopup("Sorry, you don't have enough KarmaCreds for this.");
		}
		return false;
	}
	
	/// <summary>
	/// Deducts unconditionally and returns the amount; the affordability test lives in
	/// CheckKarmaCredsPurchase. Only positive player spends are logged.
	/// </summary>
	public int SpendKarmaCreds(int amount, string reason){
		WealthKarmaCreds = WealthKarmaCreds - amount;
		if (0 == ID && amount > 0){
			AddAdjustment("KarmaCreds",0,-1*amount,reason);
			GameMain.Instance.peripheralInfoPanel.setDisplay();
		}
		return amount;
	}
	
	/// <summary>
	/// Unlike RewardKarmaCreds, this refreshes the peripheral panel for every character, not just
	/// the player.
	/// </summary>
	public void GainKarmaCreds(int amount, string reason) {
		Debug.Log("Gaining KarmaCreds: "+amount + " from: "+reason);
		WealthKarmaCreds = WealthKarmaCreds + amount;
		if (0 == ID){
			AddAdjustment("KarmaCreds",0,amount,reason);
		}
		
		if(ID==0 && GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.gainedCredits) {
			GameMain.Instance.tutorialController.ShowStep_gainedCredits();
		}
		GameMain.Instance.peripheralInfoPanel.setDisplay();
	}
	

	
	
	/// <summary>
	/// Charges the shop's listed price for the asset.
	/// </summary>
	public bool BuyItem(int assetID){
		Asset tmpAsset = GameMain.Instance.shopAssets.getAsset(assetID);
		return BuyItem(assetID, tmpAsset.PurchaseCostKarmaCreds);
	}
	/// <summary>
	/// Records ownership, charges the price and applies side effects. It returns false only for the
	/// refused ticket case and for owned-limit overflow, neither of which charges anything.
	/// </summary>
	public bool BuyItem(int assetID, int price){
		Asset tmpAsset = GameMain.Instance.shopAssets.getAsset(assetID);
		
		// No one but the player can use the station ticket
		if(assetID == 36 && ID > 0 && !SpecialCharacter){
			return false;
		}
		bool opSuccessful = false;
		bool beyondLimit = false;
		// Consumables are never added to myAssets, so they have no limit and no quantity.
		if(tmpAsset.Consume){
			opSuccessful = true;
		} else if(CheckAssetOwnership(assetID)){
			CharacterAsset tmpChAsset = GetMyAsset(assetID);
			// An owned item is bumped by one until OwnedLimit is reached; at the limit, the
			// purchase fails.
			if(tmpChAsset.Quantity < tmpAsset.OwnedLimit){
				tmpChAsset.Quantity = tmpChAsset.Quantity + 1;
				tmpChAsset.dateBought = GameMain.Instance.theStation.stationTime;
				opSuccessful = true;
			} else {
				beyondLimit = true;
			}
		} else {
			CharacterAsset newOwnedAsset = new CharacterAsset();
			newOwnedAsset.AssetID = assetID;
			newOwnedAsset.Quantity = 1;
			newOwnedAsset.dateBought = GameMain.Instance.theStation.stationTime;
			myAssets.Add(newOwnedAsset);
			opSuccessful = true;
		}
		
		if(beyondLimit){
			if(ID == 0){
				GameMain.Instance.guiController.windows.CreateNoticePopup("Sorry, you cannot own more than "+tmpAsset.OwnedLimit+" "+tmpAsset.Name);
			}
			return false;
		}
		if(opSuccessful){
			// Purchases with an asset ID above 2 also grant a fixed interest reward (ID 9, value
			// 10) at full strength.
			if(assetID > 2) {
				Reward newReward = new Reward();
				newReward.ID = 9;
				newReward.Type = "Interest";
				newReward.Value = 10;
				RewardInterest(1f, newReward, "Bought "+tmpAsset.Name);
			}
			// The price is spent without a balance check here, so callers confirm affordability
			// first.
			SpendKarmaCreds(price, "Bought "+tmpAsset.Name);
			if(ID == 0){// Play yay for player
				AudioSource src = GameObject.Find("Triumph4").GetComponent<AudioSource>();
				
				src.Play();
				
			} else {  // Awards for NPCs
				// NPCs receive the item's own rewards, while the player only hears a sound.
				DoRewards(tmpAsset.Rewards, "Bought "+tmpAsset.Name+" (S.H.O.P. Item)");
			}
			// Only durable items produce a Spacebook post, and only when a template ID above 0 is
			// found.
			if(!tmpAsset.Consume){
				int newUpdate = GameMain.Instance.statusUpdateTemplates.getRandomItem(Spacebook.statusCategories.system,"SHOP",this);
				if(newUpdate > 0) {
					SpacebookEntry newEntry = GameMain.Instance.spacebook.AddStatusOrWallPost(ID,0,newUpdate,Spacebook.statusCategories.system,"Item",assetID,null, -1);
					GameMain.Instance.theSpacebookGUI.WriteToSpacebook(newEntry);
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Result codes: 0 rejected because relations are poor (or the boss lookup failed), 1 promoted
	/// through a strong relationship, 2 rejected for unmet requirements, 3 promoted by a dating
	/// boss or on meeting requirements, 4 decided by the boss's species bias, 5 dumped by a dating
	/// boss, 6 not ready.
	/// </summary>
	public int ApplyForPromotion(int JobID){
		int result = 0; // 0 = Job not awarded

		bool awarded = false;
		bool influence = false;
		// We check if the boss is affected by prestige
		int DirectSuperiorID = GameMain.Instance.stationJobRecords.GetBossofJob(JobID);
		if(DirectSuperiorID == 0){
			Debug.LogWarning("ERROR: Somehow the player has become the main boss for "+JobID);
			return 0;
		}
		
		// Evaluate whether DirectSuperior has an affinity for us based on fixed attributes
		Relationship bossRelationship = GameMain.Instance.relationships.GetRelationship(ID,DirectSuperiorID);
		NPC tmpNPC = GameMain.Instance.npcs.GetNPC(DirectSuperiorID);
		if(tmpNPC != null){
			// A Bigotry boss whose spareID equals this species sets result 4 and marks influence,
			// which skips the relationship-strength evaluation below.
			if(tmpNPC.fixedAttribute.Attrib == Character.FixedAttribIndex.Bigotry) {
				int IPedigreeID = tmpNPC.fixedAttribute.spareID;
				if(SpeciesID == IPedigreeID){
					result = 4; // We shouldn't do anything because Influence has already been applied
					influence = true;
				}
			}
		} else {
			Debug.LogWarning("ERROR: Boss of job "+JobID+" who is supposedly ID "+DirectSuperiorID+" is returning null.");
		}
		
		// Dating is checked even after the species-bias case, so results 3 or 5 can replace 4.
		if(bossRelationship != null && bossRelationship.isDating){
			// The coworker list is copied from the current job before AddUpdatePersonalJobRecord
			// switches the current job; reversing the order would make it list the new job's
			// workers. Coworkers lose 30 strength here, against 10 in the other promotion paths.
			if(DoRequirements(GameMain.Instance.jobs.getJob(JobID).Requirement,false)){
				// Jealousy penalty
				List <int> tmpPromotees = new List<int>(GameMain.Instance.stationJobRecords.GetWorkersJob(myJob.JobID));
				tmpPromotees.Remove(ID);
				AdjustVariableAttribute(VariableAttribIndex.Happiness,10,"Accepted Job Promotion");
				AddUpdatePersonalJobRecord(JobID, true);
				
				foreach(int tmpID in tmpPromotees){	
					if(GameMain.Instance.relationships.GetRelationship(ID,tmpID) != null){
						GameMain.Instance.relationships.GetRelationship(ID,tmpID).AdjustStrength(-30,"Jealous of your new job",tmpID,true);
					}
				}
				awarded = true;
				result = 3; // The NPC we are dating has accepted us out of love
				influence = true;
			} else {
					// Check for dumping by NPCLover based on value judgements
					TimeSpan ts = GameMain.Instance.theStation.stationTime - bossRelationship.startedDating;
					// Random.Range(0,10) returns 0 to 9, so values above 5 occur 4 times in 10.
					// The dump applies only within two days of the dating start.
					if(ts.TotalDays < 2 && UnityEngine.Random.Range(0,10) > 5){
						// Subtracts three times the current strength, taking a strength of 20 down
						// by 60.
						bossRelationship.AdjustStrength(-(bossRelationship.Strength*3),"Rejected Job Promotion",0,true);
						GameMain.Instance.spacebookMessages.SendMessage(DirectSuperiorID,0,null,true,14);
						result = 5; // NPCLover has left us
						influence = true;
					}
			}
		} 
		// Reached when no bias or dating branch settled the outcome. The three bands are: -30 or
		// below, the hiring threshold or above, and everything strictly between.
		if(!influence && bossRelationship != null){
			if(bossRelationship.Strength <= -30){
				CharacterJob tmpjob = AddUpdatePersonalJobRecord(JobID, false);
				
				// Penalties grow with repeated rejections: the second refusal costs 20 strength
				// and 30 Happiness.
				bossRelationship.AdjustStrength(-10 * (tmpjob.TimesRejected),"Job Promotion Application.",DirectSuperiorID,true);
				AdjustVariableAttribute(VariableAttribIndex.Happiness,-15 * (tmpjob.TimesRejected),"Rejected Job Promotion");
				result = 0;
				awarded = false;
			} else if(bossRelationship.Strength >= Station.HiringMgrStrengthThreshold){
				// Check skills and value judgements
				bool meetsRequirements = DoRequirements(GameMain.Instance.jobs.getJob(JobID).Requirement,true);
				// NPCs skip the requirement check entirely once the relationship reaches the
				// hiring threshold.
				if(ID > 0){
					meetsRequirements = true;
				}
				// The lighter any-match check (skills, mastered job rank, top interests) applies
				// at this strength, while the middle band uses the full check.
				if(meetsRequirements){
					// Jealousy penalty
					List <int> tmpPromotees = new List<int>(GameMain.Instance.stationJobRecords.GetWorkersJob(myJob.JobID));
					tmpPromotees.Remove(ID);
					AddUpdatePersonalJobRecord(JobID, true);		
					AdjustVariableAttribute(VariableAttribIndex.Happiness,10,"Given Job Promotion");
					
					foreach(int tmpID in tmpPromotees){	
						if(GameMain.Instance.relationships.GetRelationship(ID,tmpID) != null){
							GameMain.Instance.relationships.GetRelationship(ID,tmpID).AdjustStrength(-10,"Jealous of your new job", tmpID,true);
						}
					}
					awarded = true;
					result = 1;
					int jobPrestige = GameMain.Instance.jobs.getJob(JobID).Rank;
					// Compares the new current job's rank against the target job's rank plus 3 for
					// the player.
					if(ID == 0 && myJob.ThisJobRank <= (jobPrestige+3)){
						Steamworks.DoAchievement("ACH_MISC_JOB_NOSKILLS");
					}
				} else {
					CharacterJob tmpjob = AddUpdatePersonalJobRecord(JobID, false);
					
					bossRelationship.AdjustStrength(-10 * (tmpjob.TimesRejected),"Job Promotion Application.",ID,true);
					AdjustVariableAttribute(VariableAttribIndex.Happiness,-15 * (tmpjob.TimesRejected),"Rejected Job Promotion");
					awarded = false;
					result = 6;	// Rejection for player:
								// "Not ready for the position yet"
				}
			} else if(bossRelationship.Strength > -30 && bossRelationship.Strength < Station.HiringMgrStrengthThreshold){
				// Check skills and value judgements
				if(DoRequirements(GameMain.Instance.jobs.getJob(JobID).Requirement,false)){
					// Jealousy penalty
					List <int> tmpPromotees = new List<int>(GameMain.Instance.stationJobRecords.GetWorkersJob(myJob.JobID));
					// Same ordering as above: coworkers are collected before the current job
					// changes.
					tmpPromotees.Remove(ID);
					AdjustVariableAttribute(VariableAttribIndex.Happiness,10,"Accepted Job Promotion");
					AddUpdatePersonalJobRecord(JobID, true);
					foreach(int tmpID in tmpPromotees){	
						if(GameMain.Instance.relationships.GetRelationship(ID,tmpID) != null){
							GameMain.Instance.relationships.GetRelationship(ID,tmpID).AdjustStrength(-10,"Jealous of your new job",tmpID,true);
						}
					}
					awarded = true;
					result = 3;
				} else {
					CharacterJob tmpjob = AddUpdatePersonalJobRecord(JobID, false);
					
					bossRelationship.AdjustStrength(-10 * (tmpjob.TimesRejected),"Job Promotion Application.",ID,true);
					AdjustVariableAttribute(VariableAttribIndex.Happiness,-15 * (tmpjob.TimesRejected),"Rejected Job Promotion");
					awarded = false;
					result = 2; 
				}
			}
		}
		
		// Every non-awarded outcome, including results 4 and 5, posts a rejected-career status
		// when a template exists.
		if(awarded) {
			int newAchievement = GameMain.Instance.statusUpdateTemplates.getRandomItem(Spacebook.statusCategories.system,"NewCareer",this);
			if(newAchievement > 0) {
				SpacebookEntry newEntry = GameMain.Instance.spacebook.AddStatusOrWallPost(ID,0,newAchievement,Spacebook.statusCategories.system,"Job",JobID,null, -1);
				GameMain.Instance.theSpacebookGUI.WriteToSpacebook(newEntry);
			}
		} else {
			int newFailure = GameMain.Instance.statusUpdateTemplates.getRandomItem(Spacebook.statusCategories.system,"RejectedCareer",this);
			if(newFailure > 0) {
				SpacebookEntry newEntry = GameMain.Instance.spacebook.AddStatusOrWallPost(ID,0,newFailure,Spacebook.statusCategories.system,"Job",JobID,null, -1);
				GameMain.Instance.theSpacebookGUI.WriteToSpacebook(newEntry);
			}
		}
		
		// The result reports which path was taken. The job record, relationship, happiness and
		// post side effects have already been applied by this point.
		return result;
	}
	
	/// <summary>
	/// The description comes from the profile attribute table using this character's fixed
	/// attribute, its profile index and its spare ID.
	/// </summary>
	public string GetFixedAttrDesc() {
		return GameMain.Instance.profileAttribs.GetAttributeString(fixedAttribute.Attrib,fixedAttribute.profileIndex,fixedAttribute.spareID);
	}
}
