using UnityEngine;

/// <summary>
/// Spins the coin about its local Y axis at degree per second; RotateAroundLocal uses radians.
/// </summary>
public class SpiningCoin : MonoBehaviour {
    public float degree = 0.5f;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        gameObject.transform.RotateAroundLocal(new Vector3(0, 1, 0), Time.deltaTime * degree);

	}
}
