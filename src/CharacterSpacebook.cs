/*
 * Holds a character's Spacebook reading state. LastStatusRead starts at -1, before the first post,
 * and both message ID lists start empty.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

public class CharacterSpacebook
{ // CharacterSpacebook class

	

  public int LastStatusRead = -1;

  public List<int> UnreadMessages;

  public List<int> SentMessages;

  public CharacterSpacebook()
  {
    this.UnreadMessages = new List<int>();

    this.SentMessages = new List<int>();
  }

}
