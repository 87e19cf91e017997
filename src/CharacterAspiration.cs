/*
 * Stores a character's progress on one aspiration as XML attributes, and builds its display text
 * on every access by looking up the base aspiration by ID in the game-wide catalogues reached
 * through GameMain.Instance.
 */
using System.Xml.Serialization;
using UnityEngine;
using System;

public class CharacterAspiration
{ 

	[XmlAttribute("AspirationID")]
	public int ID;
	
	[XmlAttribute("Target")]
	public int Target;
	
	[XmlAttribute("Achieved")]
	public bool Achieved;

	[XmlAttribute("Timestamp")]
	public DateTime Timestamp;
	
	[XmlAttribute("AttributeValue")]
	public double AttributeValue;

	public string Title
	{ get 
		{ 
			//first we need the base Aspiration
			return GameMain.Instance.aspirations.GetAspiration(this.ID).Title; 
		}
	} // Title get-prop
	
	public string DescriptionText
	{ get 
		{ 
			//first we need the base Aspiration
			return GameMain.Instance.aspirations.GetAspiration(this.ID).DescriptionText; 
		}
	} // DescriptionText get-prop



	/// <summary>
	/// Builds the target label from the base aspiration's Type: an NPC's full name, or a skill, job
	/// or item name, or an attribute goal. For example, Target 0 with AttributeValue 30 gives
	/// "Happiness TO 30". Special and unlisted types return the empty starting value.
	/// </summary>
	public string GetTypeText()
	{
		//first we need the base Aspiration
		Aspiration baseAspiration = GameMain.Instance.aspirations.GetAspiration(this.ID);
		string target = string.Empty;
		NPC npctemp = null;
		switch(baseAspiration.Type)
		{
		case "NPC":
			npctemp = GameMain.Instance.npcs.GetNPC(this.Target);
			target = npctemp.FirstName + " " + npctemp.LastName;
			break;
			
		case "Special":
			if (baseAspiration.SpecialType == "NPC")
			{
				npctemp = GameMain.Instance.npcs.GetNPC(this.Target);
			}
			break;
			
		case "Skill":
			target = GameMain.Instance.skills.SkillName(this.Target);
			break;
			
		case "Job":
            target = GameMain.Instance.jobs.getJob(this.Target).Name;
			break;
			
		case "Item":
			target = GameMain.Instance.shopAssets.getAsset(this.Target).Name;
			break;
		case "Attribute":
			target = ((Character.VariableAttribIndex)this.Target).ToString();
			target = target + " TO " + this.AttributeValue;
			break;
		}
		
		return target;
	}

}
