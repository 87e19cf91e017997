/*
 * Shows on-screen text messages in a scrolling table. Every DisplayMessage overload passes into
 * the four-argument one, which records a Message in unprocessedmsgs and starts a coroutine that
 * builds the row and then removes it from that list. BuildMessage adds a row prefab under
 * MessageTable, puts the character's small profile picture and name in front of the text when a
 * character is given, and then animates the text. Instance() finds the scene's MessageManager the
 * first time it is needed and keeps it in a static field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageManager : MonoBehaviour
{
	public UIPanel MessagePanel;
	public UIDraggablePanel dragPanel;
	public UITable MessageTable;
	private static MessageManager messageManager;
	public List<Message> unprocessedmsgs;
	public UIImageButton scrollDownButton;
	public UIImageButton scrollUpButton;
	
	void Awake()
	{
		unprocessedmsgs = new List<Message>();
		// Both button references must be assigned before Awake runs, or these lines throw.
		UIEventListener.Get(scrollUpButton.gameObject).onClick = ScrollUp;
		UIEventListener.Get(scrollDownButton.gameObject).onClick = ScrollDown;
	}
	
	public static MessageManager Instance()
	{
		// Unity's bool test on an object is also false once that object is destroyed, so a
		// destroyed manager triggers a fresh scene search.
		if( !messageManager ) 
		{
			messageManager = FindObjectOfType( typeof( MessageManager ) ) as MessageManager;
			if( !messageManager )
				Debug.LogError( "There needs to be one active MessageManager script on a GameObject in your scene." );
		}
		return messageManager;
	}
	
	public void DisplayMessage(string text)
	{
		DisplayMessage(null, text, Color.white);
	}
	
	public void DisplayMessage(string text, Color c)
	{
		DisplayMessage(null, text, c);
	}
	
	public void DisplayMessage(Character character, string text)
	{
		DisplayMessage(character, text, Color.white);
	}
	
	public void DisplayMessage(Character character, string text, Color c)
	{
		Message m = new Message();
		m.text = text;
		m.c = c;
		if (character != null){
			m.character = character;
		}
		unprocessedmsgs.Add(m);
		StartCoroutine(ScrollAMessage(m));
	}
	
	IEnumerator ScrollAMessage(Message m)
	{
		BuildMessage(m.character, m.text, m.c);
		unprocessedmsgs.Remove(m);
		yield return new WaitForSeconds(1.5f);
	}
	
	void BuildMessage(Character character, string text, Color c)
	{
		GameObject messageItem = (GameObject)Resources.Load("Panels/Components/MessageDisplayContent");
		messageItem = NGUITools.AddChild(MessageTable.gameObject, messageItem);
		messageItem.name = "Message";
		float xOffset = 0.0f;
		if (character != null){
			GameObject picture = (GameObject)Resources.Load("Panels/Components/SpacebookUserPrefab");
			picture = NGUITools.AddChild(messageItem, picture);
			GUIProfilePicture picScript = picture.GetComponent<GUIProfilePicture>();
			picScript.character = character;
			picScript.DrawProfilePicture(GUIProfilePicture.picSizes.Small, true);
			UILabel label = picScript.ShowName(24);
			label.color = c;
			Vector2 size = label.mFont.CalculatePrintedSize(character.GetFullName().ToUpper(), label.supportEncoding, label.symbolStyle);
			// The text starts after the printed name width plus 42 units. For example, a name 5
			// font units wide at scale 24 gives 5 × 24 + 42 = 162, so the text's lineWidth below
			// becomes 450 − 162 = 288.
			xOffset += size.x * label.transform.localScale.x + 32f + 10f;
		}
		
		
		UILabel messageText = messageItem.GetComponentsInChildren<UILabel>(true)[0];
		messageText.transform.localScale = new Vector3(24, 24, 1);
		messageText.transform.localPosition = new Vector3(xOffset, 0, 20);
		messageText.color = c;
		messageText.lineWidth = System.Convert.ToInt32(450 - xOffset);
		messageText.text = " " + text.ToUpper();
		// The text fades from green to its own color over 1.5 seconds, while it shrinks from 32 to
		// 24 over one second.
		TweenColor tweenColor = TweenColor.Begin(messageText.gameObject, 1.50f, c);
		tweenColor.from = Color.green;
		
		TweenScale tweenScale = TweenScale.Begin(messageText.gameObject, 1.00f, new Vector3(24f, 24f, 1f));
		tweenScale.from = new Vector3(24f + 8f, 24f + 8f, 1);
		
		MessageTable.Reposition();
	}
	
	public void ClearAllMessages(){
		for(int i = 0; i < MessageTable.transform.childCount; i++){
			Destroy(MessageTable.transform.GetChild(i).gameObject);
		}
		MessageTable.Reposition();
	}
	
	/// <summary>
	/// Each click moves the message list by a tenth of a scroll step.
	/// </summary>
	void ScrollUp(GameObject go){
        dragPanel.Scroll(0.1f);
    }
    
    void ScrollDown(GameObject go){
        dragPanel.Scroll(-0.1f);
    }
}

/// <summary>
/// Plain data holder. DisplayMessage uses the empty constructor and sets the fields afterwards, so
/// character stays null when no character is given.
/// </summary>
public class Message{
	public string text;
	public Color c;
	public Character character;
	
	public Message(Character character, string text, Color c){
		this.text = text;
		this.c = c;
		this.character = character;
	}
	
	public Message(){
		
	}
}
