/*
 * Shakes an object sideways. It starts at world x 0.01 when enabled, drifts along its right axis
 * at moveSpeed, and every movetime seconds snaps x back to 0 and reverses. Disabling it also puts
 * x back to 0; BodyAnimationManager turns it on for the hands while the mouth is hungry.
 */
using UnityEngine;

public class TremblingDisplay : MonoBehaviour {
	public float tiempoAcumulado;
	public bool haciaUnLado;
	public float moveSpeed = 0.05f;
	public float movetime = 0.1f;

	void OnEnable () {
		tiempoAcumulado = 0;
		haciaUnLado = true;
		transform.position = new Vector3(0.01f ,transform.position.y ,transform.position.z);
	}
	void OnDisable () {
		transform.position = new Vector3(0f ,transform.position.y ,transform.position.z);
	}
	// Update is called once per frame
	void Update () {		
		
		if(haciaUnLado){
			transform.position -= transform.right*moveSpeed* Time.deltaTime;
		}else{
			transform.position += transform.right*moveSpeed* Time.deltaTime;
		}
		tiempoAcumulado = Time.deltaTime+ tiempoAcumulado;
		if(tiempoAcumulado >movetime){
			transform.position= new Vector3(0f ,transform.position.y ,transform.position.z);
			if(haciaUnLado){
				haciaUnLado = false;
			}else{
				haciaUnLado= true;
			}
			tiempoAcumulado =0f;
		}
		
	}
}
