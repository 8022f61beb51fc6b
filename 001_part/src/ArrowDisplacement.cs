/*
 * Moves the object back and forth along its local up axis, reversing direction each time the
 * 0.45-second countdown runs out.
 */
using UnityEngine;

public class ArrowDisplacement : MonoBehaviour {

    public Vector3 targetA;
    public Vector3 targetB;
    public float counter;
    public float maxCounter;

    public float speed = 1.0f;

    void Start() {
        counter = maxCounter = 0.45f;
    }
    void Update() {
        transform.Translate(Vector3.up * Time.deltaTime * speed);
        if (counter <= 0) {
            speed = speed * -1;
            // Reset discards any overshoot below zero, so each leg lasts slightly longer than 0.45
            // seconds.
            counter = maxCounter;
        }
        counter -= Time.deltaTime;
    }
}
