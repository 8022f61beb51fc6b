using UnityEngine;

/// <summary>
/// Drives the pet's arms through static state, so only one instance can exist at a time. The hands
/// shake while the mouth state is "MouthAnimationHungry".
/// </summary>
public class BodyAnimationManager : MonoBehaviour {
	
	private static Vector3 leftHandOriginalPosition = new Vector3 (0, 0, -0.45f);
	private static Vector3 rightHandOriginalPosition= new Vector3(0, 0, -0.46f);
	private static GameObject leftHand;
	private static GameObject rightHand;
	private static Vector3 leftStartPoint;
	private static Vector3 rightStartPoint;
	private ArmsStateMachine armssm;
	private MouthStateMachine msm;		
	private static tk2dSprite staticLeftHandDirt;
	private static tk2dSprite staticRightHandDirt;
	private static tk2dSprite staticBodyDirt;
	public static float verticalMoveSpeed = 0f;
	public static float horizontalMoveSpeed = 0f;
	public static float totalTime = 0f;
	public static float timer = 0f;
	public static float returntimer = 0f;
	public static bool activated =false;
	public static float startTime;
	public static bool isChain = false;
	public static bool returningOriginalPosition =false;
	public static bool leftEnabled= false;
	public static bool rightEnabled =false;
	static StateMachine<ArmsStateMachine>.Event nextEvent;

	void Awake() {	
		leftHand = transform.FindChild ("LeftHandSprite").gameObject;
		rightHand = transform.FindChild ("RightHandSprite").gameObject;
		staticLeftHandDirt = leftHand.transform.FindChild ("LeftHandDirtSprite").gameObject.GetComponent<tk2dSprite> ();
		staticRightHandDirt = rightHand.transform.FindChild ("RightHandDirtSprite").gameObject.GetComponent<tk2dSprite> ();
		staticBodyDirt = transform.FindChild ("BodyDirtSprite").gameObject.GetComponent<tk2dSprite> ();
	}
	
	// Update is called once per frame
	void Update () {
		if(StateMachinesManager.mouthsm.CurrentState.Name=="MouthAnimationHungry"){
			leftHand.GetComponent<TremblingDisplay>().enabled=true;
			rightHand.GetComponent<TremblingDisplay>().enabled=true;
		}else{
			leftHand.GetComponent<TremblingDisplay>().enabled=false;
			rightHand.GetComponent<TremblingDisplay>().enabled=false;
		}

		// When the move time runs out, both hands stop. Any chained arm event is fired once here
		// and then cleared from isChain.
		if(timer >totalTime){
			activated = false;
			leftEnabled = false;
			rightEnabled = false;
			timer=0;
			if(isChain){
				isChain=false;
				StateMachinesManager.armsm.GoesToChainedEvent(nextEvent);
			}
		}
		if(activated && !returningOriginalPosition){			
			timer += Time.deltaTime;
			if(leftEnabled){
				leftHand.transform.position += transform.up* verticalMoveSpeed*Time.deltaTime;
				leftHand.transform.position -= transform.right* horizontalMoveSpeed*Time.deltaTime;
			}
			if(rightEnabled){
				rightHand.transform.position += transform.up* verticalMoveSpeed*Time.deltaTime;
				rightHand.transform.position += transform.right* horizontalMoveSpeed*Time.deltaTime;
			}

		}
		// After 0.1 s the hands are snapped exactly to their rest positions, so any leftover from
		// the lerp is removed, and the floating effect is turned back on for a hand that no move
		// started meanwhile. A move waits for this return, then runs its whole time from rest.
		if(returntimer> 0.1f && returningOriginalPosition){
			returningOriginalPosition = false;
			returntimer = 0f;
			leftHand.transform.localPosition = leftHandOriginalPosition;
			rightHand.transform.localPosition = rightHandOriginalPosition;
			leftHand.GetComponent<FloatingIslandDisplay>().enabled = !leftEnabled;
			rightHand.GetComponent<FloatingIslandDisplay>().enabled = !rightEnabled;
		}		
		if(returningOriginalPosition){
			returntimer += Time.deltaTime;
			// The lerp runs from the start point to rest over 0.1 s, measured from startTime,
			// which SetArmsToDefaultPosition sets.
			leftHand.transform.localPosition =Vector3.Lerp(leftStartPoint, leftHandOriginalPosition, (Time.time - startTime)/0.1f);
			rightHand.transform.localPosition =Vector3.Lerp(rightStartPoint, rightHandOriginalPosition, (Time.time - startTime)/0.1f);
		}
	}

	public static void SetArmsToDefaultPosition(){
		// A move still running ends here; one started right after waits for the hands to be back.
		activated = false;
		leftEnabled = false;
		rightEnabled = false;
		startTime = Time.time;
		returningOriginalPosition = true;
		returntimer = 0f;
		leftStartPoint = leftHand.transform.localPosition;
		rightStartPoint = rightHand.transform.localPosition;
	}

	/// <summary>
	/// handSelected 0 moves the left hand and 1 the right, and stops the other; any other value moves
	/// no hand but still runs the timer, which a new move starts from 0. The floating effect is
	/// switched off so it does not fight the movement. The left hand moves in -x and the right in
	/// +x, so the same speed spreads them apart.
	/// </summary>
	public static void MoveOneHand(int handSelected, float moveSpeedX,float moveSpeedY, float moveTime, StateMachine<ArmsStateMachine>.Event followingEvent){

		if(handSelected == 0){
		     leftEnabled= true;
			rightEnabled = false;
			leftHand.GetComponent<FloatingIslandDisplay>().enabled =false;		
		}else if(handSelected == 1){
			rightHand.GetComponent<FloatingIslandDisplay>().enabled =false;
			rightEnabled = true;		
			leftEnabled = false;
		}
		activated = true;
		timer = 0f;
		verticalMoveSpeed = moveSpeedY;
		horizontalMoveSpeed = moveSpeedX;
		totalTime = moveTime;
		if(followingEvent !=null){
			isChain = true;
			nextEvent = followingEvent;
		}else{
			isChain = false;
			nextEvent = null;
		}
		
	}

	public static void MoveHands(float moveSpeedX,float moveSpeedY, float moveTime, StateMachine<ArmsStateMachine>.Event followingEvent){
		rightEnabled = true;
		leftEnabled = true;
		leftHand.GetComponent<FloatingIslandDisplay>().enabled =false;
		rightHand.GetComponent<FloatingIslandDisplay>().enabled =false;
		activated = true;
		timer = 0f;
		verticalMoveSpeed = moveSpeedY;
		horizontalMoveSpeed = moveSpeedX;
		totalTime = moveTime;

		// A null followingEvent clears any earlier chain, as in MoveOneHand.
		if(followingEvent !=null){
			isChain = true;
			nextEvent = followingEvent;
		}else{
			isChain = false;
			nextEvent = null;
		}

	}

	public static void SetDirtiness(bool dirty)
	{
		if(dirty){
			staticLeftHandDirt.spriteId= staticLeftHandDirt.GetSpriteIdByName("HandLeftdirt2");
			staticRightHandDirt.spriteId= staticRightHandDirt.GetSpriteIdByName("HandRighdirt2");
			staticBodyDirt.spriteId = staticBodyDirt.GetSpriteIdByName ("BodyDirt2");
		}else{
			staticLeftHandDirt.spriteId= staticLeftHandDirt.GetSpriteIdByName("Idle");
			staticRightHandDirt.spriteId= staticRightHandDirt.GetSpriteIdByName("Idle");
			staticBodyDirt.spriteId= staticBodyDirt.GetSpriteIdByName("Idle");
		}
	}
	
}
