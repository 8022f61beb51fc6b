/*
 * Bobs the object along its local up axis: it moves down for movetime seconds at moveSpeed and
 * then up for as long, so with the defaults it goes 1 unit each way every 2 s.
 */
using UnityEngine;

public class FloatingIslandDisplay : MonoBehaviour
{
    public float moveSpeed = 0.5f;
    public float movetime = 2f;
    public float tiempoAcumulado;
    public bool haciaUnLado;
	void Start ()
    {
        haciaUnLado = true;
	}
	
	void Update ()
    {
        if (haciaUnLado)
        {
            transform.position -= transform.up * moveSpeed * Time.deltaTime;
        }
        else
        {
            transform.position += transform.up * moveSpeed * Time.deltaTime;
        }

        tiempoAcumulado = Time.deltaTime + tiempoAcumulado;
        if (tiempoAcumulado >= movetime)
        {
            if (haciaUnLado)
            {
                haciaUnLado = false;
            }
            else
            {
                haciaUnLado = true;
            }
            // The timer is set to zero rather than reduced by movetime, so the overshoot of the
            // last frame is dropped.
            tiempoAcumulado = 0f;
        }
	}
}
