/*
 * Fills a scroll list with one row per achievement badge and lets the player open a description
 * row under any of them. SetScrollerActive empties the list, sets the header text and builds each
 * row from a badge's progress entry: a title, coin and experience rewards, and an icon that shows
 * whether the badge is complete. Tapping a row calls LaunchDescription, which inserts a
 * description item just below it or, when the same row is tapped again, removes the open one. The
 * field newDescription holds the last description item created, and each tap on a row compares
 * against it. SetScrollerInactive empties and hides the list again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AchievementScrollerManager : ScrollerManager {
	
	public UIScrollList list;
	public GameObject itemObj;
	public GameObject itemObjTypeB;
	public GameObject descriptionItemObj;
	public GameObject headerObj;
	public GameObject equipedOne;
	public string selectedEntity;
	public string selectedEntityItem;
	public string selectedEntityEquipment;
	
	public List<string> entityTree = new List<string>();

	UIListItem newItem;
	UIListItem newDescription;
	
	public static EquipmentManager equipmgr;
	
	protected override void Start () {
		// The EquipmentManager on "Pet" is kept in a static field, so it is shared by every
		// instance of this class. The two return buttons are destroyed before base.Start runs.
		equipmgr = GameObject.Find ("Pet").GetComponent<EquipmentManager> ();

		if(list.transform.FindChild("ButtonReturnGameCenter").gameObject != null) {
			Destroy(list.transform.FindChild ("ButtonReturnGameCenter").gameObject);
		}
		if(list.transform.FindChild("ButtonReturnGameCircle").gameObject != null) {
			Destroy(list.transform.FindChild ("ButtonReturnGameCircle").gameObject);
		}

		base.Start ();
	}
	
	public override void SetScrollerActive() {
		// Rows are rebuilt from scratch on each activation, so ClearList runs before any row is
		// created.
		entityTree.Clear ();
		list.gameObject.SetActiveRecursively (true);

		list.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText("Achievements").ToUpper();
		list.transform.FindChild ("PriceText").GetComponent<tk2dTextMesh>().Commit();
		list.ClearList(true);

		if(Talvovik.EntitySystem.EntitySystem.FindEntity("Achievements") != null) {
			foreach(Talvovik.Achievement.Publishers.BatchedAchievementPublisher.BadgeProgress progress in Talvovik.Achievement.Publishers.BatchedAchievementPublisher.Instance.Achievements) {
				newItem = (UIListItem) list.CreateItem(itemObj,string.Empty);
				
				//Obtengo la requirement del badge
				var badgeReq = progress.Badge.FindChild<Talvovik.Mechanics.IRequirement>();
				// Only the first requirement child of a badge is used. If the badge has none,
				// requirement stays null and the title is the plain translated name.
				Talvovik.EntitySystem.IEntity requirement = null;
				if(badgeReq != null)
				{
					var enumerator = badgeReq.GetEnumerator();
					if(enumerator.MoveNext())
					{
						requirement = enumerator.Current;
					}
				}
				
				int achievementProgressNumber = -1;
				if(requirement != null)
				{
					// The translated badge name is used as a custom numeric format string for
					// MinValue. For example, the format "Win 0 games" with MinValue 5 gives "Win 5
					// games".
					achievementProgressNumber = requirement.Get<Talvovik.Mechanics.IRequirement>().MinValue;
					newItem.gameObject.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh>().text =  achievementProgressNumber.ToString(TextManager.GetTranslatedText(progress.Badge.Name));
					newItem.gameObject.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh>().Commit();
				} else {
					newItem.gameObject.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh>().text =  TextManager.GetTranslatedText(progress.Badge.Name);
					newItem.gameObject.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh>().Commit();
				}
				
				// The badge name is stored in Data so that LaunchDescription can build the
				// description key and detect a second tap on the same row.
				newItem.Data = progress.Badge.Name;
				newItem.SetValueChangedDelegate (LaunchDescription);

				var rewards = progress.Badge.FindChild<Talvovik.Mechanics.IReward>();
				var entitiesReward = new List<Talvovik.EntitySystem.IEntity>();
				if(rewards != null)
				{
					foreach(var rewardEnt in rewards)
					{
						entitiesReward.Add(rewardEnt);
					}
				}
				
				// Only reward children named "Coins" and "Exp" are shown. A row with neither keeps
				// the text from its template.
				if(entitiesReward.Count > 0){
					foreach(Talvovik.EntitySystem.IEntity unit in entitiesReward){
						if(unit.Name == "Coins"){
							newItem.gameObject.transform.FindChild ("RewardText").GetComponent<tk2dTextMesh>().text = "+ " + unit.Get<Talvovik.Mechanics.IReward>().Value;
							newItem.gameObject.transform.FindChild ("RewardText").GetComponent<tk2dTextMesh>().Commit();
						}
						if(unit.Name == "Exp"){
							newItem.gameObject.transform.FindChild ("ExperienceText").GetComponent<tk2dTextMesh>().text = "+ " + unit.Get<Talvovik.Mechanics.IReward>().Value;
							newItem.gameObject.transform.FindChild ("ExperienceText").GetComponent<tk2dTextMesh>().Commit();
						}
					}
				}
				GameObject iconSprite = newItem.gameObject.transform.FindChild("SelectableObjectBaseSprite").gameObject;
				// A Progress of 1 or more counts as complete and gets the big achievement icon.
				// Anything lower gets the inactive icon.
				if(progress.Progress >= 1)
				{
					iconSprite.GetComponent<tk2dSprite>().spriteId = iconSprite.GetComponent<tk2dSprite>().GetSpriteIdByName("AchievementIconBig");
				}
				else
				{
					iconSprite.GetComponent<tk2dSprite>().spriteId = iconSprite.GetComponent<tk2dSprite>().GetSpriteIdByName("AchievementInactive");
				}
				
			}
		}
	}
	
	/// <summary>
	/// Any open description is removed first. A new one is created only when the tapped row's Data
	/// differs from that of the removed description, so tapping the same row twice toggles it
	/// closed.
	/// </summary>
	void LaunchDescription (IUIObject btn) {
		UIListItem btnTochange = (UIListItem)btn;
		
		bool sameItemPressed = false;
		if(newDescription != null) {
			if(newDescription.Data.ToString() == btn.Data.ToString()) {
				sameItemPressed = true;
			}
			list.RemoveItem(newDescription,true,true);
		} 
		if(!sameItemPressed) {
			char[] delimiterChar = {'-'};
			// Data containing a dash is split into a key and a number. For example, "Feed-10"
			// looks up "FeedDesc" and formats 10 with it. Convert.ToInt32 throws FormatException
			// when the part after the dash is not an integer.
			string[] elements = btn.Data.ToString().Split(delimiterChar);
			// Inserting at Index + 1 places the description directly under the row that was
			// tapped.
			newDescription = (UIListItem)list.CreateItem(descriptionItemObj,btnTochange.Index + 1, true);
			if(elements.Length > 1) {
				newDescription.gameObject.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh>().text = Convert.ToInt32(elements[1]).ToString(TextManager.GetTranslatedText(elements[0] + "Desc"));
			} else {
				newDescription.gameObject.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh>().text = TextManager.GetTranslatedText( btn.Data.ToString() + "Desc");
			}
			newDescription.gameObject.transform.FindChild ("TitleText").GetComponent<tk2dTextMesh>().Commit();
			
			// The tapped row's Data is copied so the next tap can be compared with it.
			newDescription.Data = btn.Data;
			newDescription.SetValueChangedDelegate (DestroyDescription);
		}
	}
	
	/// <summary>
	/// Tapping the description item removes it from the list.
	/// </summary>
	void DestroyDescription(IUIObject btn) {
		UIListItem btnTochange = (UIListItem)btn;
		list.RemoveItem(btnTochange,true,true);
	}
	
	public override void BackToSection() {
		doSetScrollerInactive ();
	}
	
	public override void ReturnToScroller() {
		
	}
	
	public override void SetSpecialRoom() {
	}
	
	public override void SetScrollerInactive(){
		// The list is emptied before it is hidden, so stale rows and descriptions do not reappear
		// on the next activation.
		list.ClearList(true);
		list.gameObject.SetActiveRecursively(false);
	}
	
	
	void Update () {
	}
}
