/*
 * Makes the object pulse in scale every frame while active. Deactive stops the pulse and restores
 * scale 1, and Activate restarts it from tick 0.
 */
using UnityEngine;

public class ButtonScaler : MonoBehaviour
{
	readonly float speed = 0.8f;
	float tick = 0;
	float targetScale = 1.08f;
	bool active = true;

	public bool Active {
		get {
			return active;
		}
	}

	// Use this for initialization
	void Start()
	{

	}

	public void Activate() {
		tick = 0;
		active=true;
	}

	public void Deactive() {
		active=false;
		transform.localScale = Vector3.one;
	}

	// Update is called once per frame
	void Update()
	{
		if(!active)
			return;

		tick += Time.deltaTime*speed;
		// tick wraps at 1.5. From 0 to 0.5 the scale grows to 1.08, from 0.5 to 1 it shrinks back,
		// and from 1 to 1.5 it rests at 1. At 0.8 per second, one pulse lasts 1.875 seconds.
		if(tick>2-0.5f)
			tick -= 2-0.5f;
		
		float scale = 1.0f;
		if(tick<0.5f) {
			scale = Mathf.Lerp(1.0f, targetScale, tick*2);
			this.transform.localScale = Vector3.one*scale;
		} else if(tick<1) {
			scale = Mathf.Lerp(1.0f, targetScale, (1-tick)*2);
			this.transform.localScale = Vector3.one*scale;
		} else {
			this.transform.localScale = Vector3.one;
		}
	}
}
