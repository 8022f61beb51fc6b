using UnityEngine;

/// <summary>
/// Static access to a single mouth; the last Awake sets the shared sprite references for everyone.
/// </summary>
public class MouthAnimationManager : MonoBehaviour {
    static tk2dSprite staticMouth;
    static tk2dAnimatedSprite animatedMouth;
    public static StateMachine<MouthStateMachine>.Event lastStaticState;
    static bool startedPlaying;
    static bool temporaryAnimation;
    
    private MouthStateMachine msm;
    
    void Awake()
    {
        staticMouth = gameObject.GetComponent<tk2dSprite>();
        animatedMouth = GameObject.Find("MouthAnimatedSprite").GetComponent<tk2dAnimatedSprite>();
        startedPlaying = false;
        msm = StateMachinesManager.mouthsm;
        msm.GoesIdleHappy();
        temporaryAnimation = false;
    }
    void Update()
    {
        // When an animation ends on its own, the eyebrows are reset and the state machine goes
        // back to the last still state.
        if (!animatedMouth.Playing && startedPlaying)
        {
            startedPlaying = false;
            EyesAnimationManager.SetEyeBrows(false);
            msm.GoesIdle(lastStaticState);
        }
    }

    public static bool IsAnimationPlaying()
    {
        // "MouthHungry" does not count as playing, so callers are not blocked by it.
        if (temporaryAnimation)
        {
            return animatedMouth.Playing;
        }
        return false;
    }


    /// <summary>
    /// Changes the mouth.
    /// </summary>
    /// <param name="animName">sprite name to be added.</param>
    /// <param name="current">current Event state from state machine.</param>
    public static void ChangeMouth(string animName, StateMachine<MouthStateMachine>.Event current)
    {
        staticMouth.spriteId = staticMouth.GetSpriteIdByName(animName);
        // The animation is stopped before reset so the Update check does not fire while a still
        // expression is showing, unless startedPlaying was left set.
        animatedMouth.Stop();
        animatedMouth.spriteId = animatedMouth.GetSpriteIdByName("Idle");
        animatedMouth.clipId = animatedMouth.GetClipIdByName("Idle");
        lastStaticState = current;
    }


    /// <summary>
    /// Changes the mouth animation. OVERLOAD
    /// </summary>
    /// <param name="animName">sprite name to be added.</param>
    /// <param name="current">current Event state from state machine.</param>
    public static void ChangeMouthAnim(string animName, StateMachine<MouthStateMachine>.Event current)
    {
        ChangeMouthAnim(animName);
        // Set after the call so this still state is the one restored when the animation ends.
        lastStaticState = current;

    }

    /// <summary>
    /// Changes the mouth animation.
    /// </summary>
    /// <param name="animName">sprite name to be added.</param>
    public static void ChangeMouthAnim(string animName)
    {
        // The still sprite is set to Idle so it does not draw on top of the animation.
        staticMouth.spriteId = staticMouth.GetSpriteIdByName("Idle");
        animatedMouth.clipId = animatedMouth.GetClipIdByName(animName);
        if(animName == "MouthNo" ) { EyesAnimationManager.SetEyeBrows(true); }
        animatedMouth.Play();
        if (animName != "MouthHungry") temporaryAnimation = true;
        else temporaryAnimation = false;
        startedPlaying = true;
    }
}
