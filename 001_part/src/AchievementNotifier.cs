/*
 * Shows an achievement popup through the AchievementPopUpManager on the GUI object once a badge
 * carrying AchievementData reports progress of 1.0 or more.
 */
using System;
using Talvovik.Achievement;
using Talvovik.Achievement.Publishers;
using Talvovik.EntitySystem;
using UnityEngine;

public class AchievementNotifier : IAchievementPublisher {


		#region IAchievementPublisher implementation
		public void ReportProgress (IEntity badge, double progress)
		{
			if (progress >= 1.0d && badge.Contains<AchievementData>()) {
			  	GameObject.Find("GUI").GetComponent<AchievementPopUpManager>().LaunchAchievementPopup(badge);
			}
		}
		#endregion

		
}
