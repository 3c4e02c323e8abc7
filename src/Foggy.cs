/*
 * Applies this component's fog setting only while its camera renders, then restores the global
 * value.
 */
using UnityEngine;

public class Foggy : MonoBehaviour 
{
	[SerializeField] bool enableFog = true;
	
	bool previousFogState;
	
	void OnPreRender()
	{
		previousFogState = RenderSettings.fog;
		RenderSettings.fog = enableFog;
	}

	void OnPostRender()
	{
		RenderSettings.fog = previousFogState;
	}
}
