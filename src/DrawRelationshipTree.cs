/*
 * Draws a radial map of one character's relationships inside the "RelMap" container. The chosen
 * character sits at a fixed point, and up to MAX_FRIENDS acquaintances are spread evenly on a
 * circle around it, each joined to it by a colored line. Start wires up the labels and buttons,
 * then draws the tree for ID 0. Clicking a node's picture calls ToggleBranch, which destroys
 * everything tagged RelationshipMapLevel0 and redraws the map around the clicked character.
 * Hovering over a line highlights it and shows a tooltip built from the relationship stored on
 * that line.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class DrawRelationshipTree : MonoBehaviour 
{
	private Shader shader; 
	private Texture2D texture;
	/// <summary>
	/// Caps how many entries of the acquaintance list are placed on the circle; any later entries
	/// are ignored.
	/// </summary>
	public static int MAX_FRIENDS = 20;
	/// <summary>
	/// IDs already placed in the current tree. It is cleared at the start of each draw and stops a
	/// character from being drawn twice in one tree.
	/// </summary>
	private List<int> drawnCharacters;
	private List<RelCharacterNode> drawnNodes;
	private HashSet<Relationship> drawnRelationships;
	/// <summary>
	/// Distance from the root's point to each leaf, which is the radius of the circle.
	/// </summary>
	private int radius = 200;
	private GameObject container;
	private UILabel showingLabel;
	private UIButton showPlayerBtn;

	// Use this for initialization
	void Start() 
	{
		texture 			= GameMain.Instance.guiController.texture;
		container 			= GameObject.Find("RelMap");
		drawnCharacters     = new List<int>();
		drawnNodes 			= new List<RelCharacterNode>();
		drawnRelationships	= new HashSet<Relationship>();
		
		shader = Shader.Find("Unlit/Transparent Colored");
		UILabel[] labels = this.transform.parent.GetComponentsInChildren<UILabel>();
		for (int i=0; i < labels.Length; i++) {
			if(labels[i].name == "ShowingLabel") {
				showingLabel = labels[i];
			} else if(labels[i].name == "ViewPlayerLabel") {
				labels[i].text = "VIEW " + GameMain.Instance.thePlayer.FirstName.ToUpper();
			}
		}
		UIButton[] buttons = this.transform.parent.GetComponentsInChildren<UIButton>();
		for (int i=0; i < buttons.Length; i++) {
			if(buttons[i].name == "CloseButton")	{
				UIEventListener.Get(buttons[i].gameObject).onClick = GameMain.Instance.guiController.launchRelationshipWindow;
			} else if(buttons[i].name == "ViewPlayer") {
				showPlayerBtn = buttons[i];
				// Starts disabled; DrawTreeFor enables it only while a tree for an ID other than 0
				// is shown.
				showPlayerBtn.isEnabled = false;
				// If the clicked object's parent has no GUIRelCharacterNode, ToggleBranch falls
				// back to drawing ID 0.
				UIEventListener.Get(showPlayerBtn.gameObject).onClick = ToggleBranch;
			}
		}

		// Must come after the label and button searches, because DrawTreeFor writes to
		// showingLabel and showPlayerBtn.
		DrawTreeFor(0);
	}

	/// <summary>
	/// Places the root at (256, 20) and its leaves on the circle. With no acquaintances nothing is
	/// drawn and only the label text changes.
	/// </summary>
	private void DrawTreeFor(int ID)
	{
		drawnCharacters.Clear();
		// Only the first MAX_FRIENDS entries of this list are drawn, so the list's order decides
		// who appears.
		List<Character> friends = GameMain.Instance.relationships.GetPolarizedAcquaintanceNPCsFor(ID);
		Character root = GameMain.Instance.GetCharacter(ID);
		int friendCount = friends.Count;

		if (friendCount > 0) {
			float xpos = 256.0f;
			float ypos = 20.0f;

			RelCharacterNode rootNode = new RelCharacterNode(root, xpos, ypos);
			drawnNodes.Add(rootNode);

			GameObject ncRootObj = (GameObject)Resources.Load("Panels/Components/RelationshipButton");
			ncRootObj = NGUITools.AddChild(container, ncRootObj);
			GUIRelCharacterNode guincRootNode = ncRootObj.AddComponent<GUIRelCharacterNode>();
			guincRootNode.node = rootNode;
			ncRootObj.name = root.ID.ToString();
			ncRootObj.tag = "RelationshipMapLevel0";
			// The (-25, +31) offset is the same one DrawLeafNode uses, so every button sits the
			// same way relative to its line endpoint.
			ncRootObj.transform.localPosition = new Vector3(xpos - 25, ypos + 31, -10);
			GUIProfilePicture guiPic = ncRootObj.GetComponentsInChildren<GUIProfilePicture> (true)[0];
			guiPic.character = root;
			guiPic.DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true);
			// Clicking the root's own picture also goes through ToggleBranch, which redraws the
			// tree around the same character.
			UIEventListener.Get(guiPic.GetComponentInChildren<GUIProfileManager>().gameObject).onClick = ToggleBranch;
			drawnCharacters.Add(root.ID);

			if(friendCount > MAX_FRIENDS) {
				friendCount = MAX_FRIENDS;
			}
			// With 4 friends the step is 90 degrees. The first leaf (theta 90) lands at (256,
			// 220), and the second (theta 180) lands at (56, 20).
			double increments = 360.0 / friendCount;
			for (int i = 0; i < friendCount; i++) {
					// A skipped entry leaves its angle slot empty rather than shifting the later
					// leaves.
					if(!drawnCharacters.Contains(friends[i].ID)) {
						double theta = i * increments + 90;
						
						float x2 = (float)Math.Round(xpos + radius * Math.Cos(theta * (Math.PI / 180)));
						float y2 = (float)Math.Round(ypos + radius * Math.Sin(theta * (Math.PI / 180)));
						Relationship rel = GameMain.Instance.relationships.GetRelationship(ID, friends[i].ID);
						
						//Leaf Node
						GameObject leafNode = DrawLeafNode(x2,y2,friends[i],rel);
						leafNode.name = friends[i].ID.ToString();
						leafNode.tag = "RelationshipMapLevel0";
						drawnCharacters.Add(friends[i].ID);
						
						//Line from root to leaf node
						Vector3 start = new Vector3(xpos, ypos, -0.3f);
						Vector3 end = new Vector3(x2,y2,-0.3f);
						// The line runs between the raw node points, without the button offset.
						LineRenderer l = DrawLine(start,end,rel);
						l.gameObject.tag = "RelationshipMapLevel0";
					}
			}
			// friendCount is the capped value here and still counts entries skipped as already
			// drawn.
			showingLabel.text = "SHOWING TOP " + friendCount + " MOST SIGNIFICANT RELATIONSHIPS FOR " + root.GetFullName().ToUpper() + ".";
		} else {
			showingLabel.text = root.GetFullName().ToUpper() + " HAS NO ACQUAINTANCES.";
		}
		if (ID != 0) {
			showPlayerBtn.isEnabled = true;
		} else {
			showPlayerBtn.isEnabled = false;
		}
	}
	
	private void ToggleBranch(GameObject go)
	{
		drawnCharacters.Clear();
		// The old objects are gathered before anything new is created, so the new nodes, which
		// carry the same tag, are not swept up. Spacebook icons are children of lines and go with
		// them.
		GameObject[] allGrandChildren = GameObject.FindGameObjectsWithTag("RelationshipMapLevel0");
		for(int i = 0; i < allGrandChildren.Length; i++) {
			Destroy(allGrandChildren[i]);
		}

		// Looks for the node component on the clicked object's parent. When it is missing, the map
		// falls back to ID 0.
		GUIRelCharacterNode guincRootNode = go.transform.parent.gameObject.GetComponent<GUIRelCharacterNode>();
		if ( guincRootNode == null ) {
			DrawTreeFor(0);
			return;
		}
		RelCharacterNode newRoot = guincRootNode.node;
		DrawTreeFor(newRoot.character.ID);
	}
	
	/// <summary>
	/// Builds one clickable leaf button the same way DrawTreeFor builds the root, and returns it so
	/// the caller can set its name and tag.
	/// </summary>
	private GameObject DrawLeafNode(float x, float y, Character ch, Relationship rel)
	{
		RelCharacterNode ncn = new RelCharacterNode(ch, x, y);

		drawnNodes.Add(ncn);

		GameObject ncRootObj = (GameObject)Resources.Load("Panels/Components/RelationshipButton");
		ncRootObj = NGUITools.AddChild(container, ncRootObj);
		GUIRelCharacterNode guincRootNode = ncRootObj.AddComponent<GUIRelCharacterNode>();
		guincRootNode.node = ncn;
		ncRootObj.transform.localPosition = new Vector3(x - 25, y + 31, -10);
		GUIProfilePicture guiPic = ncRootObj.GetComponentsInChildren<GUIProfilePicture> (true)[0];
		guiPic.character = ch;
		guiPic.DrawProfilePicture(GUIProfilePicture.picSizes.SmallMed, true);
		UIEventListener.Get(guiPic.GetComponentInChildren<GUIProfileManager>().gameObject).onClick = ToggleBranch;

		return ncRootObj;
	}
	
	private LineRenderer DrawLine(Vector3 start, Vector3 end, Relationship rel)
	{
		GameObject line = new GameObject();
		// The line is a child of the container with useWorldSpace off, so its vertex positions
		// share the node points' coordinate space.
		line.transform.parent = container.transform;
		line.transform.localScale = new Vector3(1,1,1);
		line.transform.localPosition = new Vector3(0,0,-10);
		line.layer = LayerMask.NameToLayer("GUI");
		
		Character ch1 = GameMain.Instance.GetCharacter(rel.CharacterID_1);
		Character ch2 = GameMain.Instance.GetCharacter(rel.CharacterID_2);
		line.name = "Line_" + ch1.ID + "_to_" + ch2.ID;
		float lineWidth = 0.015f;
		Color c = Color.black;
		// Squaring and then taking the square root gives the absolute value of Strength/100. When
		// that division is floating point, a Strength of -30 gives 0.3 + 0.5 = 0.8, and anything
		// at 50 or beyond is capped at 1.
		float colorScale = (float)Math.Sqrt(Math.Pow(rel.Strength/100,2));
		colorScale += 0.5f;
		colorScale = colorScale > 1 ? 1.0f : colorScale;
		// Dating overrides everything else. Otherwise the sign of Strength alone picks green (zero
		// or above) or red (below zero); Spacebook status does not change the color.
		if(rel.isDating) {
			c = Color.magenta;
		} else if(rel.isSpacebookFriends && rel.Strength >= 0) {
			c = new Color(0,colorScale,0,1);
		} else if(rel.isSpacebookFriends && rel.Strength < 0) {
			c = new Color(colorScale,0,0,1);
		} else if(!rel.isSpacebookFriends && rel.Strength >= 0) {
			c = new Color(0,colorScale,0,1);
		} else if(!rel.isSpacebookFriends && rel.Strength < 0) {
			c = new Color(colorScale,0,0,1);
		}
		
		LineRenderer lr = line.AddComponent<LineRenderer>();
		lr.material = new Material(shader);
		lr.material.mainTexture = texture;
		lr.SetColors(c,c);
		lr.useWorldSpace = false;
		lr.SetWidth(lineWidth,lineWidth);
		lr.SetVertexCount(2);
		lr.SetPosition(0, start);
		lr.SetPosition(1, end);

		GUIRelRelNode gui = line.AddComponent<GUIRelRelNode>();
		gui.ch1 = ch1;
		gui.ch2 = ch2;
		gui.rel = rel;
		// The original color is kept here so OnTooltip can restore it after the yellow hover
		// highlight.
		gui.c   = c;
		BoxCollider box = line.AddComponent<BoxCollider>();
		// The collider is the hover area for UIEventListener. When one axis comes out as zero, the
		// box is replaced with a fixed 20 by 200 or 200 by 20 box.
		if ( box.size.x == 0 ) {
			// If line is vertical, then width is 0
			box.size = new Vector3(20f,200f);
		}
		if ( box.size.y == 0 ) {
			// If line is horizontal, then height is 0
			box.size = new Vector3(200f,20f);
		}
		UIEventListener.Get(box.gameObject).onHover = OnTooltip;

		// The icon is placed at the center of the collider's bounds, which puts it along the line.
		if(rel.isSpacebookFriends) {
			GameObject prefab= Resources.Load("Panels/RelationshipMapSBIcon") as GameObject;
			GameObject sbIcon = NGUITools.AddChild(line,prefab);
			sbIcon.transform.localScale = new Vector3(33,33,0);
			Bounds b = box.bounds;
			sbIcon.transform.position = b.center;
			sbIcon.name = "Line" + ch1.ID + "_to_" + ch2.ID + "_Icon";
		}

		drawnRelationships.Add(rel);
		
		return lr;
	}
	
	/// <summary>
	/// Registered as onHover for each line's collider. When show is true the line turns yellow and
	/// the text is shown; when false the stored color is restored and null hides the tooltip.
	/// </summary>
	private void OnTooltip(GameObject go, bool show)
	{
		GUIRelRelNode gui = go.GetComponent<GUIRelRelNode>();
		LineRenderer l = go.GetComponent<LineRenderer>();
		if(show) {
			l.SetColors(Color.yellow,Color.yellow);
		} else {
			l.SetColors(gui.c,gui.c);
		}
		
		string s = string.Empty;
		s = gui.ch1.FirstName + " & " + gui.ch2.FirstName;
		s += "\nRelationship: " + gui.rel.Strength.ToString();
		if(gui.rel.isDating) {
			s += "\nIn a romantic relationship";
		} else if(gui.rel.timesDated > 0) {
			s += "\nPreviously in a romantic relationship";
		}
		if(gui.rel.isSpacebookFriends) {
			s += "\nSpacebook Friends";
		} else if(gui.rel.timesFriended > 0) {
			s += "\nPreviously Spacebook Friends";
		} else {
			s += "\nHas never been Spacebook Friends";
		}

		UITooltip.ShowText(show ? s : null);
	}
}

/// <summary>
/// Put on each node button so ToggleBranch can find which character was clicked.
/// </summary>
public class GUIRelCharacterNode : MonoBehaviour { public RelCharacterNode node; }
/// <summary>
/// Put on each line so OnTooltip can read both characters, the relationship and the line's own
/// color.
/// </summary>
public class GUIRelRelNode : MonoBehaviour { public Character ch1, ch2; public Relationship rel; public Color c; }
/// <summary>
/// A character together with the point where its node sits, before the button offset is applied.
/// </summary>
public class RelCharacterNode
{
	public Character character;
	public float xpos;
	public float ypos;
	public RelCharacterNode(Character ch, float x, float y)
	{
		character = ch; xpos = x; ypos = y;
	}
}
