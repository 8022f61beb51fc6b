using UnityEngine;

// Destroys its GameObject once its particle system is no longer alive
public class AutoDestroyShuriken : MonoBehaviour {

	ParticleSystem ps;
	// Use this for initialization
	void Start () {
		// A ParticleSystem is required on this same object, or ps stays null and Update throws.
		ps = this.gameObject.transform.GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		// IsAlive also counts child systems, so destruction waits until every particle has
		// finished.
		if(!ps.IsAlive())
		{
			Destroy(this.gameObject);
		}
	}
}
