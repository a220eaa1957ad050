using UnityEngine;

/// <summary>
/// Plays a particle burst once and then destroys both the particle object and itself.
/// </summary>
public class CircleWaveControl : MonoBehaviour
{
	public ParticleSystem ps;
	const float SPEED = 1f;
	bool active;
	float tick;

	// Use this for initialization
	void Start()
	{
	}
	
	void Awake() {
	}

	public void Active(Color c) {
		active=true;
		ps.startColor = c;
		ps.Play();
	}

	// Update is called once per frame
	void Update()
	{
		if(active) {
			tick += Time.deltaTime;
			// One second after Active, both objects are destroyed, so Active can be used only once
			// per instance.
			if(tick>1) {
				GameObject.Destroy(ps.gameObject);
				GameObject.Destroy(this.gameObject);
			}
		}
	}
	
	/// <summary>
	/// An exponential ease-out. The exact end step returns the end value, because the formula only
	/// gets near it.
	/// </summary>
	public static float EXPONENTIAL_OUT (float CurrentStep, float TotalSteps, float StartValue, float ValueChange) {
		if (CurrentStep == TotalSteps) return StartValue + ValueChange;
		return ValueChange * ( -Mathf.Pow(2, (-10 * CurrentStep / TotalSteps)) + 1 ) + StartValue;
	}
}
