/*
 * Pulses an object's scale. Each frame x and y grow by changeProportion while x is below 1, or
 * shrink while x is at least changeProportion, and the direction flips every movetime seconds. The
 * step is per frame, so at 60 fps the default 0.001 gives 0.06 per second.
 */
using UnityEngine;

public class ResizingDisplay : MonoBehaviour {

	public float tiempoAcumulado;
	public bool haciaUnLado;
	public Vector3 scaleVector;
	public float changeProportion = 0.001f;
	public float movetime = 1f;
	// Use this for initialization
	void Start () {
		scaleVector= new Vector3(changeProportion,changeProportion,0);
		haciaUnLado = false;
	}
	
	// Update is called once per frame
	void Update () {

			if(haciaUnLado){
			if(transform.localScale.x>=changeProportion){
				transform.localScale -= scaleVector;
			}
			}else {
			if(transform.localScale.x<1){
			transform.localScale += scaleVector;
			}
			}
		tiempoAcumulado = Time.deltaTime+ tiempoAcumulado;
		if(tiempoAcumulado>= movetime){
			if(haciaUnLado){
				haciaUnLado = false;
			}else{
				haciaUnLado= true;
			}
			tiempoAcumulado =0f;
		}
		
	}
}
