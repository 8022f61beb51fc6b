/*
 * Turns a held press on the pet into a stroke. While the button is down and no sleep, cleaning or
 * drag is going on, each frame whose ray hits an object with this object's name adds to timer.
 * After 0.35 s the TOUCHED mood plays, and once the mouth animation ends happiness goes up by 1.
 */
using UnityEngine;

public class OnTouchPetBehaviour : MonoBehaviour {
    public Ray ray;
    public RaycastHit hit;
    public bool stroking;
    public float totalTime = 0.35f;
    public float timer;
    private PetogotchiAttributesManager attMgr;
    private bool stroked;
	// Use this for initialization
	void Start () {
        attMgr = GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0)){
            stroking = true;
        }

        if (Input.GetMouseButtonUp(0))
        {
            stroking = false;
        }

        if (stroking && !attMgr.sleep && !OnDropObjectBehaviour.cleaning && !OnDropObjectBehaviour.dragging){
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000f))
            {
                if(hit.collider.gameObject.name == gameObject.name){
                    // The timer is not cleared when the button is released, so separate short
                    // presses add up toward totalTime.
                    timer += Time.deltaTime;
                }
            }
        }

        if(timer >= totalTime && !StateMachinesManager.IsAnyAnimationPlaying() && !OnDropObjectBehaviour.dragging){
            StateMachinesManager.MoodChange(StateMachinesManager.Moods.TOUCHED);
            timer = 0;
            stroking = false;
            stroked = true;
        }

        // Happiness is added only after the mouth animation has finished, and only once for each
        // stroke.
        if (!MouthAnimationManager.IsAnimationPlaying() && stroked) {
            attMgr.happinessEntity.Get<Talvovik.Mechanics.IStat>().Value++;
            stroked = false;
        }
	}
}
