/*
 * Toggles the player's like on a Spacebook post and rebuilds the footer row that shows who liked
 * it. ClickLike finds the entry through the clicked object's GUIAttachID and proceeds only when
 * CheckPlayerAction allows it. It then adds or removes the like for ID 0, which DisplayLikes
 * treats as the player ("You"), and spends one action. DisplayLikes finds the footer's parts by
 * child name, sets the like count and icon, and adds up to three name buttons plus linking text to
 * a UITable. Each added child gets a numeric name that serves as its position key before the table
 * is repositioned.
 */
using UnityEngine;

public class GUILikeManager : MonoBehaviour {
	
	public void ClickLike(GameObject go)
	{
		// The entry is looked up before the action check, so the clicked object needs a
		// GUIAttachID even when the action is then refused.
		SpacebookEntry entry = GameMain.Instance.spacebook.GetWallPostOrStatus(go.GetComponent<GUIAttachID>().ID);
		// When CheckPlayerAction returns false, nothing changes and no action is spent.
		if(GameMain.Instance.CheckPlayerAction())
		{
			// A like from ID 0 already present means this click removes it, so one button toggles
			// both ways.
			if(!entry.ContainsLike(0))
			{
				// A CreatorID of 0 marks the player's own post, which picks the own-status
				// tutorial step instead of the one for liking someone else's status.
				if(entry.CreatorID != 0)
				{
					
					if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.likedAStatus){
						GameMain.Instance.tutorialController.ShowStep_likedAStatus();
					}
					
				}else{
					
					if(GameMain.Instance.playerTutorialProgress.displayContextualTutorial && !GameMain.Instance.playerTutorialProgress.likedOwnStatus){
						GameMain.Instance.tutorialController.ShowStep_likedOwnStatus();
					}
				}
				
				LikeThisPost(entry);
				
			}else{
				UnlikeThisPost(entry);
			}
			
			// Liking and unliking each consume one player action.
			GameMain.Instance.DoPlayerAction();
		}
	}
	
	void LikeThisPost(SpacebookEntry entry) {
		entry.AddLike(0);
	}
	
	void UnlikeThisPost(SpacebookEntry entry) {
		entry.RemoveLike(0);
	}
	
	public void DisplayLikes(SpacebookEntry entry, GameObject statusBottom)
	{
		// The searches include inactive children (true), and the loops below match by exact object
		// name; likeIcon, likeLabel and likeButton stay null if no child has the expected name.
		UILabel[] labels = statusBottom.GetComponentsInChildren<UILabel>(true);
		UILabel likeLabel = null;
		UITable theTable = statusBottom.GetComponentsInChildren<UITable>(true)[0];
		
		UISprite[] sprites = statusBottom.GetComponentsInChildren<UISprite>(true);
		UISprite likeIcon = null;
		
		UIImageButton[] imageButtons = statusBottom.GetComponentsInChildren<UIImageButton>(true);
		UIImageButton likeButton = null;
		
		for(int k = 0; k < imageButtons.Length; k++)
		{
			if(imageButtons[k].name == "ClickLikeButton") {likeButton = imageButtons[k];}
		}
		
		for(int i = 0; i < sprites.Length; i++)
		{
			if(sprites[i].name == "SBLikeIcon") {likeIcon = sprites[i];}
		}
		
		// With no likes, the icon switches to the "transparent" sprite and is hidden.
		if(entry.LikedBy.Count > 0)
		{
			likeIcon.spriteName = "SBLikeIcon";
		}else{
			likeIcon.spriteName = "transparent";
		}
		
		for(int j=0; j < labels.Length; j++)
		{
			if(labels[j].name == "LikeNoLabel"){
				labels[j].text = entry.LikedBy.Count.ToString();
			}else if(labels[j].name == "LikeLabel"){
				likeLabel = labels[j];
				
			}
		}
		
		// Holds the largest order key among the names shown, so the "and" text can be keyed just
		// below the last name.
		int highestNum = 0;
		
		int numberToDisplay = 0;
		// At most three names are listed; for example, 5 likes show 3 names and leave
		// numberRemaining at 2.
		if(entry.LikedBy.Count > 3) {numberToDisplay = 3;} else{numberToDisplay = entry.LikedBy.Count;}
		
		int numberRemaining = entry.LikedBy.Count - numberToDisplay;
		for(int i = 0; i < numberToDisplay; i++)
		{
			// The first entries of LikedBy, in list order, are the ones shown.
			int personToDisplay = entry.LikedBy[i];
			GameObject likeName = Resources.Load ("Spacebook/Like/LikeName") as GameObject;
			
			GameObject name = NGUITools.AddChild(theTable.gameObject, likeName);
			
			
			UIButton theUIButton = name.GetComponentInChildren<UIButton>();
			UILabel theLabel = name.GetComponentInChildren<UILabel>();
			
			theUIButton.gameObject.GetComponent<GUIProfileManager>().ID = personToDisplay;
			
			// The key is the person ID times 100; ID 7 gives the name "700", and the player (ID 0)
			// gives "0".
			int orderKey = personToDisplay*100;
			name.name = orderKey.ToString();
			
			// When the player appears among the shown names, the footer also switches to its liked
			// state: the label reads "UNLIKE" and the button uses the active sprites.
			if(personToDisplay == 0)
			{
				// With three or more likes, each shown name gets a trailing comma.
				if(entry.LikedBy.Count > 2)
				{
					theLabel.text = "You,";
				}else{
					theLabel.text = "You";
				}
				likeLabel.text = "UNLIKE";
				
				likeButton.normalSprite = "SBLikeBtnActive";
				likeButton.hoverSprite = "SBLikeBtnNormal";
				likeButton.gameObject.GetComponentInChildren<UISprite>().spriteName = "SBLikeBtnActive";
				
				
			}else{
				if(entry.LikedBy.Count > 2)
				{
					theLabel.text = GameMain.Instance.npcs.GetNPC(personToDisplay).FirstName + ",";
				}else{
					theLabel.text = GameMain.Instance.npcs.GetNPC(personToDisplay).FirstName;
				}
			}
			
			// The name object's x scale is multiplied by printed width / collider width, and the
			// label's x scale is divided by the same ratio. Example: a printed width of 60 and a
			// collider of 100 give 0.6, so the object shrinks to 0.6 while the label's net width
			// stays 1.0 and the text keeps its size.
			float labelWidth = theLabel.mFont.CalculatePrintedSize(theLabel.text, theLabel.supportEncoding, theLabel.symbolStyle).x;
			labelWidth *= theLabel.transform.localScale.x;
			
			float colliderWidth = ((BoxCollider)name.collider).size.x;
			float scaleRatio = labelWidth / colliderWidth;
			
			Vector3 tempNameScale = name.transform.localScale;
			tempNameScale.x *= scaleRatio;
			name.transform.localScale = tempNameScale;
			
			tempNameScale = theLabel.transform.localScale;
			tempNameScale.x /= scaleRatio;
			theLabel.transform.localScale = tempNameScale;
			
			if(orderKey > highestNum)
			{
				highestNum = orderKey;
			}
		}
		
		if(entry.LikedBy.Count > 0)
		{
		
			// "and" appears only with two or more likes, keyed at highestNum − 5. For keys 300 and
			// 700 it becomes "695", just before the last name.
			if(entry.LikedBy.Count > 1) 
			{
				GameObject textReplace = Resources.Load ("Spacebook/Like/LikeText") as GameObject;
				textReplace = NGUITools.AddChild(theTable.gameObject, textReplace);
				textReplace.transform.localScale = new Vector3(19,19,0);
				textReplace.name = (highestNum - 5).ToString();
				
				UILabel andLabel = textReplace.GetComponent<UILabel>();
				andLabel.text = "and";
			}
			
			GameObject replace = Resources.Load ("Spacebook/Like/LikeText") as GameObject;
			replace = NGUITools.AddChild(theTable.gameObject, replace);
			// The closing text always carries the fixed key "10000".
			replace.name = "10000";
			UILabel closingLabel = replace.GetComponent<UILabel>();
			replace.transform.localScale = new Vector3(19,19,0);
			
			// The closing text reads " like this." when the player is among the likers. It reads "
			// likes this." otherwise, and " and N others like this." whenever more than three
			// people liked the post.
			if(entry.LikedBy.Count > 1)
			{
				if(numberRemaining > 0)
				{
					closingLabel.text = " and " + numberRemaining + " others like this.";
				}else if(entry.LikedBy.Contains(0))
				{
					closingLabel.text = " like this.";
				}else{
					closingLabel.text = " likes this.";
				}
			}else if(entry.LikedBy.Contains(0))
			{
				closingLabel.text = " like this.";
			}else{
				closingLabel.text = " likes this.";
			}
		}
		
		if(theTable != null)
		{
			theTable.Reposition(true);
		}
		
	}
	
}
