/*
 * Drives the pet's eyes. The pupils follow the mouse while the button is held, or follow an
 * outside target whenever look is set. Static calls from elsewhere swap the pupil, eyebrow and
 * eyefold sprites. Awake caches the sprites and the eyes' starting positions in static fields, so
 * the static methods work only after an instance has woken. Update watches the eyefold animation:
 * when a clip started with a state-machine event ends, it returns the eyes state machine to that
 * state unless the pet is asleep.
 */
using UnityEngine;

public class EyesAnimationManager : MonoBehaviour {
    static GameObject leftEye;
    static GameObject rightEye;
    static Vector3 originalLeftEyePosition;
    static Vector3 originalRightEyePosition;
    
    static Vector3 leftEyePosition;
    static Vector3 RightEyePosition;
    public float time;
    /// <summary>
    /// Seconds between pupil steps; each step moves a pupil at most 0.005 per axis.
    /// </summary>
    public float maxtime = 0.05f;
    static public bool look = false;
    private bool lookAtMouse;
    static bool animationActive = false;
    static bool temporaryAnimation = false;
    
    static tk2dSprite staticLeftEye;
    static tk2dSprite staticRightEye;
    static tk2dSprite staticEyebrows;
    static tk2dAnimatedSprite animatedEyefold;
    
    EyesStateMachine eyesmachine;
    
    /// <summary>
    /// Event handed to GoesBase when a tracked eyefold animation finishes.
    /// </summary>
    static StateMachine<EyesStateMachine>.Event lastStaticState;
    static public Vector3 pointToLookAt = new Vector3(0, 0, 0);
    static PetogotchiAttributesManager attrmgr;
    void Awake() {
        time = 0;
        
        leftEye = transform.FindChild("EyeLeftSprite").gameObject;
        staticLeftEye = leftEye.GetComponent<tk2dSprite>();
        originalLeftEyePosition = leftEye.transform.localPosition;
        
        rightEye = transform.FindChild("EyeRightSprite").gameObject;
        staticRightEye = rightEye.GetComponent<tk2dSprite>();
        originalRightEyePosition = rightEye.transform.localPosition;
        staticEyebrows = GameObject.Find("EyebrowsSprite").GetComponent<tk2dSprite>();
        animatedEyefold = GameObject.Find("EyeFoldAnimatedSprite").GetComponent<tk2dAnimatedSprite>();
        eyesmachine = StateMachinesManager.eyesm;
        attrmgr = GameObject.Find("Pet").GetComponent<PetogotchiAttributesManager>();
        
    }	
    
    void Update() {
        // Only the event overload of ChangeEyefoldsAnim sets animationActive, so only its clips
        // trigger this return.
        if (!animatedEyefold.Playing) {
            if (animationActive) {
                animationActive = false;
                if (!attrmgr.sleep) {
                    eyesmachine.GoesBase(lastStaticState);
                }
            } 
        }
        
        if (Input.GetMouseButtonDown(0)) {
            look = true;
            lookAtMouse = true;
        }
        if (Input.GetMouseButtonUp(0)) {
            lookAtMouse = false;
            look = false;
            SetEyesToOriginalPosition();
            time = 0;
        }
               
        // Outside code can set look together with pointToLookAt. The mouse then does not replace
        // the target unless the button was pressed.
        if (look) {
            if (lookAtMouse) {
                pointToLookAt = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            time = time +Time.deltaTime;
            // Example: with maxtime at 0.05, the pupils step about twenty times a second whatever
            // the frame rate.
            if (time > maxtime) {
                SetEyePosition(leftEye, pointToLookAt);
                SetEyePosition(rightEye, pointToLookAt);
                time = 0;
            }
        }
    }
    
    public static bool IsAnimationPlaying() {
        // True only while a clip other than Idle, EyesClosed or EyesTired, started through the
        // event overload, has not yet been seen stopping by Update.
        if (temporaryAnimation  && animationActive) {
            return true;
        }
        return false;
    }        
    
    public static void ChangePupils(string animName, int numberAffected) {
        staticLeftEye.spriteId = staticLeftEye.GetSpriteIdByName(animName + "Left");
        staticRightEye.spriteId = staticRightEye.GetSpriteIdByName(animName + "Right");
        
        // Crying makes the eyes' parent tremble; any other pupil sprite stops it.
        if (animName.Contains("Cry")) {
            staticLeftEye.transform.parent.gameObject.GetComponent<TremblingDisplay>().enabled = true;
        } else {
            staticLeftEye.transform.parent.gameObject.GetComponent<TremblingDisplay>().enabled = false;
        }
    }
    
    public static void ChangeEyefoldsAnim(string animName, StateMachine<EyesStateMachine>.Event eve) {
        animationActive = true;
        animatedEyefold.clipId = animatedEyefold.GetClipIdByName(animName);
        animatedEyefold.Play();
        lastStaticState = eve;
        if (animName != "Idle" && animName != "EyesClosed" && animName != "EyesTired") {
            temporaryAnimation = true;
        } else {
            temporaryAnimation = false;
        }
    }
    
    /// <summary>
    /// Unlike the event overload, this leaves animationActive unchanged, so Update restores no
    /// state when the clip ends.
    /// </summary>
    public static void ChangeEyefoldsAnim(string animName, int numberAffected) {
        animatedEyefold.clipId = animatedEyefold.GetClipIdByName(animName);
        animatedEyefold.Play();
        if (animName != "Idle" && animName != "EyesClosed" && animName != "EyesTired") {
            temporaryAnimation = true;
        } else {
            temporaryAnimation = false;
        }
    }
    
    public static void SetEyeBrows(bool visible) {
        SetEyeBrows(visible, "EyebrowNo");   
    }
    
    public static void SetEyeBrows(bool visible, string spriteID) {
        if (visible) {
            staticEyebrows.spriteId = staticEyebrows.GetSpriteIdByName(spriteID);
        } else {
            staticEyebrows.spriteId = staticEyebrows.GetSpriteIdByName("Idle");
        }
    }
    
    /// <summary>
    /// Compares world positions but limits the local position. A step is taken only while the local
    /// coordinate is inside plus or minus 0.02, so a pupil can end at most one 0.005 step past that
    /// bound. Equal coordinates leave that axis unchanged.
    /// </summary>
    public static void SetEyePosition(GameObject eye, Vector3 pointToLookAt) {
        if (pointToLookAt.x > eye.transform.position.x) {
            if (eye.transform.localPosition.x < 0.02f) {
                eye.transform.localPosition = eye.transform.localPosition + Vector3.right * 0.005f;
            }
        } else 
        if (pointToLookAt.x < eye.transform.position.x) {
            if (eye.transform.localPosition.x > -0.02f) {
                eye.transform.localPosition = eye.transform.localPosition - Vector3.right * 0.005f;
            }
        }
        
        if (pointToLookAt.y > eye.transform.position.y) {
            if(eye.transform.localPosition.y < 0.02f) {
                eye.transform.localPosition = eye.transform.localPosition + Vector3.up * 0.005f;    
            }
        } else 
        if (pointToLookAt.y < eye.transform.position.y) {
            if(eye.transform.localPosition.y > -0.02f) {
                eye.transform.localPosition = eye.transform.localPosition - Vector3.up * 0.005f; 
            }
        }
    }
    
    public static void SetEyesToOriginalPosition() {
        leftEye.transform.localPosition = originalLeftEyePosition;
        rightEye.transform.localPosition = originalRightEyePosition;
    }
}
