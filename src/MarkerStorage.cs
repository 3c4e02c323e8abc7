/*
 * Plain data for minimap markers: MarkerStorage keeps a list of MarkerData, and each entry pairs a
 * GameObject with its location, scale, color, visibility and rotation flags, and the state and
 * sprites defined by MinimapManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarkerStorage
{
    public List<MarkerData> Data = new List<MarkerData>();
}
public class MarkerData
{
	public GameObject Obj;
	public Vector3 Location;
	public Vector3 Scale;
	public Color Color;
	public bool RotateAway;
	public bool RotateAwayOffScreen;
	public bool AlwaysVisible;
	public MinimapManager.MarkerStates State;
	public MinimapManager.MarkerSprites OffScreenSprite;
	public MinimapManager.MarkerSprites Sprite;
	private UISprite _cachedSprite;
	public UISprite uiSprite
	{
		get
		{
			// Each read calls GetComponent on Obj and also stores the result in _cachedSprite; a
			// null Obj throws here.
			return _cachedSprite = Obj.GetComponent<UISprite>();
		}
	}
	public MarkerData(GameObject InObj, Vector3 InLocation, Vector3 InScale, Color InColor, bool InAlwaysVisible, bool InRotateAway, bool InRotateAwayOffScreen, MinimapManager.MarkerStates InState, MinimapManager.MarkerSprites InSprite, MinimapManager.MarkerSprites InOffScreenSprite)
	{
		Obj = InObj;
		Location = InLocation;
		Scale = InScale;
		Color = InColor;
		AlwaysVisible = InAlwaysVisible;
		RotateAway = InRotateAway;
		RotateAwayOffScreen = InRotateAwayOffScreen;
		State = InState;
		Sprite = InSprite;
		OffScreenSprite = InOffScreenSprite;
	}
}
