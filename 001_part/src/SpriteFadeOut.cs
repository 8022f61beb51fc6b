/*
 * Fades a text mesh or, when there is none, a sprite, lowering alpha by increment every maxtime
 * seconds and destroying the object once alpha is 0 or less.
 */
using UnityEngine;

public class SpriteFadeOut : MonoBehaviour {

	public float time;
	public float increment=0.1f;
	public float maxtime =0.15f;

	// Use this for initialization
	void Start () {
		time = 0;
	}
	
	// Update is called once per frame
	void Update () {
		time = Time.deltaTime + time;

		if(GetComponent<tk2dTextMesh>()!=null){
			// The destroy check comes before the fade step, so the object goes on the frame after
			// alpha drops to 0 or below.
			if(GetComponent<tk2dTextMesh>().color.a <= 0){
				Destroy(gameObject);
			}

			if(time>=maxtime){
				// Both gradient colours of the text are faded together, and Commit applies them;
				// the sprite branch below needs no Commit.
				GetComponent<tk2dTextMesh>().color = new Color(GetComponent<tk2dTextMesh>().color.r, GetComponent<tk2dTextMesh>().color.g, GetComponent<tk2dTextMesh>().color.b, GetComponent<tk2dTextMesh>().color.a - increment);
				GetComponent<tk2dTextMesh>().color2 = new Color(GetComponent<tk2dTextMesh>().color2.r, GetComponent<tk2dTextMesh>().color2.g, GetComponent<tk2dTextMesh>().color2.b, GetComponent<tk2dTextMesh>().color2.a - increment);
				GetComponent<tk2dTextMesh>().Commit();
				time=0f;
			}
		}else if(GetComponent<tk2dSprite>()!=null){
			if(GetComponent<tk2dSprite>().color.a <= 0){
				Destroy(gameObject);
			}
			
			if(time>=maxtime){
				GetComponent<tk2dSprite>().color = new Color(GetComponent<tk2dSprite>().color.r, GetComponent<tk2dSprite>().color.g, GetComponent<tk2dSprite>().color.b, GetComponent<tk2dSprite>().color.a - increment);
				time=0f;
			}


		}
	}
}
