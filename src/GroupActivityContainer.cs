using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

	/// <summary>
	/// The root and element names must match the data file, or deserialization fails.
	/// </summary>
	[XmlRoot("GroupActivityCollection")]
	public class GroupActivityContainer
	{
	   	[XmlArray("GroupActivities")]
	   	[XmlArrayItem("GroupActivity")]
		public List<GroupActivity> activities;

		/// <summary>
		/// Loads the XML.
		/// </summary>
		/// <returns>The XML.</returns>
		/// <param name="path">Path.</param>
		public GroupActivityContainer Load(string path)
		{
            Debug.Log("[Loading group activities...]");
			// A new serializer is built on every call, so loading often costs more than reusing
			// one.
			XmlSerializer serializer = new XmlSerializer(typeof(GroupActivityContainer));
			using(FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				// Returns a new instance rather than filling this one, so callers must keep the
				// result.
				return serializer.Deserialize(stream) as GroupActivityContainer;
			}
		}
		
		/// <summary>
		/// Saves the XML.
		/// </summary>
		/// <returns>The XML.</returns>
		/// <param name="path">Path.</param>
		public GroupActivityContainer Save(string path)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(GroupActivityContainer));
			// FileMode.Create truncates any existing file before writing.
			using(FileStream stream = new FileStream(path, FileMode.Create))
			{
				serializer.Serialize(stream, this);
			}
			
			return this;
		}
		
		/// <summary>
		/// Gets the group activity.
		/// </summary>
		/// <returns>The group activity.</returns>
		/// <param name="id">Identifier.</param>
		public GroupActivity GetGroupActivity(int id)
		{
			// A linear scan that returns the first match, so with duplicate IDs the later entries
			// are never returned.
			for(int i = 0; i < activities.Count; i++)
			{
				if(activities[i].ID == id)
				{
					return activities[i];
				}
			}
			// Null means the ID was not found; activities must already be loaded or Count throws.
			return null;
		}

		/// <summary>
		/// Get the group activities with in action range used before. ex: if you don't have enough 2 AP, you would only
		/// get the activites who only use 1 AP.
		/// </summary>
		/// <returns>A list of GroupActivities</returns>
		/// <param name="actions">The remaining actions</param>
		public List<GroupActivity> GetGroupActivityWithinActions(int actions)
		{
			List<GroupActivity> temp = new List<GroupActivity>();
			
			for(int i = 0; i < activities.Count; i++)
			{
				// The comparison is inclusive: with actions = 2, entries costing 0, 1 or 2 AP are
				// kept.
				if( activities[i].ActionPoints <= actions )
				{
					temp.Add(activities[i]);
				}
			}
			
			// return a shorter list
			return temp;
		}
	}
