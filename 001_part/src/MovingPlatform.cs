/*
 * Slides the object back and forth along its own right axis at moveSpeed, starting leftward and
 * reversing each time movetime seconds of frame time accumulate.
 */
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public float moveSpeed = 0.5f;
    public float movetime = 2;
    public float tiempoAcumulado;
    public bool haciaUnLado;

	void Start () {
        haciaUnLado = true;
	}
	
	void Update () {
        if (haciaUnLado)
        {
            transform.position -= transform.right * moveSpeed * Time.deltaTime;
        }
        else
        {
            transform.position += transform.right * moveSpeed * Time.deltaTime;

        }

        tiempoAcumulado = Time.deltaTime + tiempoAcumulado;
        if (tiempoAcumulado >= movetime)
        {
            if (haciaUnLado) { haciaUnLado = false; }
            else { haciaUnLado = true; }
            // Resetting to zero drops any overshoot past movetime.
            tiempoAcumulado = 0;
        }
	}
}
