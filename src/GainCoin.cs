using UnityEngine;

/// <summary>
/// A floating "+n" label. It rises at its speed, fades out over LIFE seconds and then destroys
/// itself.
/// </summary>
public class GainCoin : MonoBehaviour
{
	const float LIFE = 1f;
	tk2dTextMesh label;
	float speed;
	float tick;

	public void Init(string txt, float offsetx, float speed) {
		label = GetComponent<tk2dTextMesh>();
		label.text = txt;
		transform.localPosition = transform.localPosition + new Vector3(offsetx, 0, 0);
		this.speed = speed;
	}

	void Update() {
		tick += Time.deltaTime;
		transform.localPosition = transform.localPosition + new Vector3(0, speed*Time.deltaTime, 0);
		label.color = new Color(1, 1, 1, 1 - tick/LIFE);
		if(tick >= LIFE) {
			Destroy(gameObject);
		}
	}
}
