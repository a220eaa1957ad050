using System;
using UnityEngine;

/// <summary>
/// A star that flies from one point to another in 1/speed seconds, then calls back and destroys
/// itself.
/// </summary>
public class ParticleControl : MonoBehaviour
{
	Vector3 from;
	Vector3 to;
	float speed;
	float tick;
	Action onDone;
	bool flying;

	public void Init(Vector3 from, Vector3 to, float speed, Action onDone) {
		this.from = from;
		this.to = to;
		this.speed = speed;
		this.onDone = onDone;
		transform.position = from;
		flying = true;
	}

	void Update() {
		if(!flying)
			return;
		tick += Time.deltaTime*speed;
		transform.position = Vector3.Lerp(from, to, tick);
		if(tick >= 1) {
			flying = false;
			if(onDone != null)
				onDone();
			Destroy(gameObject);
		}
	}
}
