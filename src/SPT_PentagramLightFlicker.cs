using UnityEngine;


[RequireComponent(typeof (Light))]
public class SPT_PentagramLightFlicker : MonoBehaviour
{
	private float random;
	public float minIntensity = 0.25f;
	public float maxIntensity = 0.5f;

	// Use this for initialization
	void Start()
	{
		random = Random.Range(0.0f, 65535.0f);
	}

	// Update is called once per frame
	void Update()
	{
		float noise = Mathf.PerlinNoise(random, Time.time * 6.0f);
		light.intensity = Mathf.Lerp(minIntensity, maxIntensity, noise);
	}
}
