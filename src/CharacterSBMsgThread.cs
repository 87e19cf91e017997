/*
 * Holds one Spacebook message thread with a friend as a list of message IDs plus a hidden flag.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

public class CharacterSBMsgThread
{ // CharacterSBMsgThread class
  
  [XmlAttribute("ID")]
	public int ThreadID;

  [XmlAttribute("FriendID")]
  public int FriendID;

  public List<int> Messages;

  public bool hidden;
} // CharacterSBMsgThread class
