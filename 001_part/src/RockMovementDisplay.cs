/*
 * Rocks an object about its local z axis at degree degrees per second, reversing every movetime
 * seconds so it swings back and forth.
 */
using UnityEngine;

public class RockMovementDisplay : MonoBehaviour {

		public float tiempoAcumulado;
		public bool haciaUnLado;
		public float degree;
		public float movetime = 2f;
		// Use this for initialization
		void Start () {
			haciaUnLado = true;
			tiempoAcumulado=0;
		}
		
		// Update is called once per frame
		void Update () {		
	
			if(haciaUnLado){
				// RotateAroundLocal takes radians, hence the Deg2Rad factor on the per-frame
				// angle.
				gameObject.transform.RotateAroundLocal(new Vector3(0,0,1),Time.deltaTime*degree*Mathf.Deg2Rad);
			}else{
				gameObject.transform.RotateAroundLocal(new Vector3(0,0,1),Time.deltaTime*-degree*Mathf.Deg2Rad);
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
