/*
 * Holds the game's NPC list as an XML-serializable collection. Initialize hands out personality
 * traits across a given list and then writes it to disk through Save. Load and Save round-trip the
 * whole container through a file. The remaining methods find NPCs by id, by first name, by partial
 * name or at random. Load returns a new instance rather than filling this one, so callers must use
 * its return value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[XmlRootAttribute("NPCCollection")]
public class NPCContainer
{
	[XmlArray("NPCs"),XmlArrayItem("NPC")]
	public List<NPC> NPCs;

	/// <summary>
	/// XmlSerializer needs this public parameterless constructor to rebuild the container.
	/// </summary>
	public NPCContainer(){}

	public NPCContainer Initialize(List<NPC> list, string path, float attr_Bigotry, float attr_Chattiness, float attr_Quirkiness, float attr_Fickleness, float attr_Vanity)
	{
		Debug.Log("[Initializing NPCs...]");

		// Tracks the NPCs that have no fixed trait yet. Each trait loop removes the NPCs it picks,
		// so no NPC gets two traits, and once the copy is empty every loop stops.
		List<NPC> lempty = new List<NPC>(list);

		int smax = list.Count;
		// Each trait's quota is its fraction times the NPC count, rounded down: 10 NPCs with
		// Bigotry 0.25 gives floor(2.5) = 2. Quotas are filled in the order bigotry, chattiness,
		// fickleness, quirkiness, vanity, so if they add up to more than the count, the later
		// traits get fewer NPCs or none.
		int bCount = (int)Math.Floor(smax * attr_Bigotry);
		int cCount = (int)Math.Floor(smax * attr_Chattiness);
		int qCount = (int)Math.Floor(smax * attr_Quirkiness);
		int fCount = (int)Math.Floor(smax * attr_Fickleness);
		int vCount = (int)Math.Floor(smax * attr_Vanity);


		int bCounter = 0;
		int cCounter = 0;
		int qCounter = 0;
		int fCounter = 0;
		int vCounter = 0;

		while(bCounter < bCount)
		{
			if(lempty.Count == 0)
				break;
			// Random indices are drawn until one hits an NPC still in lempty, so each draw is more
			// likely to miss as the pool shrinks.
			int x = UnityEngine.Random.Range(0,smax);
			if(lempty.Contains(list[x]))
			{
				list[x].Bigotry = 95;
				NPCFixedAttribute nf = new NPCFixedAttribute();
				nf.Attrib = Character.FixedAttribIndex.Bigotry;
				nf.profileIndex = UnityEngine.Random.Range(0,5);
				// Redrawn from 0..7 until it differs from the NPC's own SpeciesID; a SpeciesID
				// outside that range is accepted on the first draw.
				int getval = UnityEngine.Random.Range(0,8);
				while(getval == list[x].SpeciesID)
				{
					getval = UnityEngine.Random.Range(0,8);
				}
				nf.spareID = getval;
				list[x].fixedAttribute = nf;
				bCounter++;
				lempty.Remove(list[x]);
			}

		}

		while(cCounter < cCount)
		{
			if(lempty.Count == 0)
				break;
			int x = UnityEngine.Random.Range(0,smax);
			if(lempty.Contains(list[x]))
			{
				list[x].Chattiness = 95;
				NPCFixedAttribute cf = new NPCFixedAttribute();
				cf.Attrib = Character.FixedAttribIndex.Chattiness;
				cf.profileIndex = UnityEngine.Random.Range(0,5);			//future proofing
				list[x].fixedAttribute = cf;
				cCounter++;
				lempty.Remove(list[x]);
			}

		}

		while(fCounter < fCount)
		{
			if(lempty.Count == 0)
				break;
			int x = UnityEngine.Random.Range(0,smax);
			if(lempty.Contains(list[x]))
			{
				list[x].Fickleness = 95;
				NPCFixedAttribute ff = new NPCFixedAttribute();
				ff.Attrib = Character.FixedAttribIndex.Fickleness;
				ff.profileIndex = UnityEngine.Random.Range(0,5);			//future proofing
				list[x].fixedAttribute = ff;
				fCounter++;
				lempty.Remove(list[x]);
			}

		}

			
		while(qCounter < qCount)
		{
			if(lempty.Count == 0)
				break;
			int x = UnityEngine.Random.Range(0,smax);
			if(lempty.Contains(list[x]))
			{
				list[x].Quirkiness = 95;
				NPCFixedAttribute qf = new NPCFixedAttribute();
				qf.Attrib = Character.FixedAttribIndex.Quirkiness;
				qf.profileIndex = UnityEngine.Random.Range(0,5);			//future proofing
				list[x].fixedAttribute = qf;
				qCounter++;
				lempty.Remove(list[x]);
			}

		}

		while(vCounter < vCount)
		{
			if(lempty.Count == 0)
				break;
			int x = UnityEngine.Random.Range(0,smax);
			if(lempty.Contains(list[x]))
			{
				list[x].Vanity = 95;
				NPCFixedAttribute vf = new NPCFixedAttribute();
				vf.Attrib = Character.FixedAttribIndex.Vanity;
				vf.profileIndex = UnityEngine.Random.Range(0,5);			//future proofing
				list[x].fixedAttribute = vf;
				vCounter++;
				lempty.Remove(list[x]);
			}

		}

		// NPCs left over after all quotas get one trait raised to 95, chosen from 1..5 because
		// Range excludes its upper bound. Unlike the picks above, they get no NPCFixedAttribute.
		if(lempty.Count > 0)
		{
			for(int i = 0; i < list.Count; i++)
			{
				if(lempty.Contains(list[i]))
				{
					int x = UnityEngine.Random.Range(1,6);
					//randomly assign one of the attributes... basically one we never assigned
					if(x == 1)
						list[i].Bigotry = 95;
					else if(x == 2)
						list[i].Chattiness = 95;
					else if(x == 3)
						list[i].Quirkiness = 95;
					else if(x == 4)
						list[i].Fickleness = 95;
					else
						list[i].Vanity = 95;
				}
			}
		}
		this.NPCs = list;
		return this.Save(path);
	}

	public NPCContainer Load(string path)
	{
		Debug.Log ("[Loading NPCs...]");
		XmlSerializer serializer = new XmlSerializer(typeof(NPCContainer));

		// The whole file is read into a string before it is deserialized.
		using (var reader = new StreamReader(path))
		{
			var xmlString = reader.ReadToEnd();
			reader.Close();
			return serializer.Deserialize(new StringReader(xmlString)) as NPCContainer;
		}
	}

	public NPCContainer Save(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(NPCContainer));

		// Serializes into memory first, then writes the text as UTF-8 bytes; FileMode.Create
		// replaces any existing file at path.
		using (var writer = new StringWriter())
		using (var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(writer, this);
			var xmlString = writer.ToString();
			stream.Write(System.Text.Encoding.UTF8.GetBytes(xmlString),0,System.Text.Encoding.UTF8.GetByteCount(xmlString));
			stream.Close();
			writer.Close();
			return this;
		}
	}

	//get random npc for mail purposes
	public NPC GetRandomNPC()
	{
		// Unity's integer Range excludes its upper bound, so picks come from index 1 to Count-1. A
		// dead NPC is redrawn until a living one is hit.
		int randomnpc = UnityEngine.Random.Range(1,this.NPCs.Count);

		NPC n = NPCs[randomnpc];

		while(n.isDead)
		{
			randomnpc = UnityEngine.Random.Range(1,this.NPCs.Count);
			n = NPCs[randomnpc];
		}

		return n;



	}

	public int GetRandomNPCID()
	{
		int randomnpc = UnityEngine.Random.Range(1,this.NPCs.Count);
		
		NPC n = NPCs[randomnpc];
		
		while(n.isDead)
		{
			randomnpc = UnityEngine.Random.Range(1,this.NPCs.Count);
			n = NPCs[randomnpc];
		}

		return n.ID;



	}

	public NPC GetNPC(int id)
	{
		foreach(NPC n in this.NPCs)
		{
			if(n.ID == id)
				return n;
		}
		return null;
	}

	public NPC GetNPC(string name)
	{
		// Exact, case-sensitive first-name match. Unlike the id overload, which returns null, this
		// one falls back to the first NPC in the list when no name matches.
		foreach(NPC n in this.NPCs)
		{
			if(n.FirstName == name)
				return n;
		}
		//default return
		return this.NPCs[0];
	}

	public List<NPC> GetMatchedNames(string phraseToMatch)
	{
		List<NPC> outlist = new List<NPC>();

		foreach(NPC n in this.NPCs)
		{


			if(!outlist.Contains(n))
			{
				// Case-insensitive substring match on first or last name. Results keep list order
				// and stop at three, so a phrase that five NPCs match returns only the first
				// three.
				if(n.FirstName.IndexOf(phraseToMatch,StringComparison.OrdinalIgnoreCase) >= 0 || n.LastName.IndexOf(phraseToMatch,StringComparison.OrdinalIgnoreCase) >= 0)
				{
					outlist.Add(n);
					if(outlist.Count >= 3)
						break;
				}

			}
		}


		return outlist;
	}



}
