using UnityEngine;
using Talvovik.EntitySystem;

/// <summary>
/// On "Tutorial": walks the steps under the "Tutorial" entity. Each step shows its back and front
/// images on the children BackImage and FrontImage, points the child Arrow at the step's button and
/// shows the step's translated name in the advice bubble. The game calls NextStep when the player
/// has done what a step asks.
/// </summary>
public class TutorialBehaviour : MonoBehaviour {

	public static bool tutorialActive;

	private int step;
	private ButtonScriptManager bsm;

	void Start() {
		bsm = GameObject.Find("ButtonScriptManager").GetComponent<ButtonScriptManager>();
		DeactivateTutorial();
	}

	/// <summary>
	/// The steps start in the kitchen, with the food.
	/// </summary>
	public void StartTutorial() {
		tutorialActive = true;
		step = 0;
		ScenarioManager.SetTutorialRoom();
		ShowStep();
	}

	public void NextStep() {
		step++;
		if (step < EntitySystem.FindEntity("Tutorial").childCount) {
			ShowStep();
		} else {
			EndTutorial(true);
		}
	}

	/// <summary>
	/// A finished tutorial leaves its closing advice up; one that failed closes the advice.
	/// </summary>
	public void EndTutorial(bool completed) {
		DeactivateTutorial();
		if (completed) {
			bsm.OpenAdvice(TextManager.GetTranslatedText("TutorialEnd"));
		} else {
			bsm.CloseAdvice();
		}
	}

	public void DeactivateTutorial() {
		tutorialActive = false;
		SetImagesActive(false);
	}

	private void ShowStep() {
		IEntity stepEntity = EntitySystem.FindEntity("Tutorial").GetChild(step);
		IStepInfo info = stepEntity.Get<IStepInfo>();
		SetImagesActive(true);
		GameSpritesManager.ChangeObjectSprite(info.BackImage, transform.FindChild("BackImage").gameObject);
		GameSpritesManager.ChangeObjectSprite(info.FrontImage, transform.FindChild("FrontImage").gameObject);
		// The arrow sits at the step's offset from the button, keeping its own depth; it stays put while the button is not shown.
		Transform arrow = transform.FindChild("Arrow");
		GameObject button = GameObject.Find(info.ButtonName);
		if (button != null) {
			arrow.position = new Vector3(button.transform.position.x + (float)info.ArrowPositionX, button.transform.position.y + (float)info.ArrowPositionY, arrow.position.z);
			arrow.rotation = Quaternion.Euler(0, 0, (float)info.ArrowRotation);
		}
		bsm.OpenAdvice(TextManager.GetTranslatedText(stepEntity.Name));
	}

	private void SetImagesActive(bool state) {
		foreach (Transform child in transform) {
			child.gameObject.SetActiveRecursively(state);
		}
	}
}
