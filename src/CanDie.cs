using UnityEngine;

/// <summary>
/// This behaviour has no logic of its own here.
/// </summary>
public class CanDie : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}
}
