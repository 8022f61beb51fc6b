using UnityEngine;

/// <summary>
/// On each pooled PetoJump platform: a breakable one is switched off on its first bounce.
/// </summary>
public class Game1_Platform : MonoBehaviour {
    public bool isBreakeable;
}
