using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GPS style minimap.
/// + Manages all icon positioning
/// + Improves performance by pooling objects into child sub-class
/// + Allows for minimap zooming in/out
/// + Ensures that the number of camera culling layers doesnt have to increase
/// </summary>
public class MinimapManager : MonoBehaviour 
{
	public static MinimapManager Instance;
	public GameObject IconTemplate;
	public GameObject MinimapContainer;
	public enum MarkerSprites
	{
		Default, DefaultOffScreen,
		Waypoint, Collectable, LandingZone,
        ng_tex_4star_fourstar,
        ng_tex_4star_nostar,
        ng_tex_4star_onestar,
        ng_tex_4star_threestar,
        ng_tex_4star_twostar,
        ng_tex_4star_twostar_other,
        ng_tex_onestar_getstar,
        ng_tex_onestar_gotstar,
        ng_tex_star_reserved,
        ng_tex_icon_garage,
        ng_tex_icon_home,
        icon_garage_flag_PSD
	}
	public enum MarkerType
	{
		Waypoint, Collectable, LandingZone,
        ng_tex_4star_fourstar
	}
	public enum MarkerStates
	{
		Hidden, Visible, Disabled
	}

	private List<MarkerStorage> Markers = new List<MarkerStorage> ();
	public List<string> MarkerSpriteNames = new List<string> ();

	public float MinimapSize = 120;			// Circle size
	public float ZoomLevel = 1;				// Zoom level

	public float offScreenMarkerScale = 0.74f;

    public bool UpdatingEnabled { get; private set; }
    public Transform PlayerTransform { get; private set; }

	// Prepare singleton
	private void Awake()
	{
		if(!GameManager.levelWasSelected) 
		{
			return;
		}

		Instance = this;
		UpdatingEnabled = true;

		// Create each specific marker array
		for(int i = 0; i < Enum.GetValues(typeof(MarkerType)).Length; i++)
		{
			Markers.Add(new MarkerStorage());
		}
	}

	/// <summary>
	/// Enables or disables minimap
	/// </summary>
	/// <param name="IsActive"></param>
	public void ToggleScriptActive(bool IsActive)
	{
		UpdatingEnabled = IsActive;
	}

	/// <summary>
	/// Sets the player car transform, so the minimap knows which object to
	/// focus on in the circle.
	/// </summary>
	/// <param name="InTransform"></param>
	public void SetPlayerTransform(Transform InTransform)
	{
		PlayerTransform = InTransform;
	}

	/// <summary>
	/// Clears all marker pools
	/// </summary>
	public void ClearAllMarkers()
	{
		for(int i = 0; i < Markers.Count; i++)
		{
			ClearMarkers((MarkerType)i);
		}
	}

	/// <summary>
	/// Clears all markers of a certain pool type.
	/// </summary>
	/// <param name="Type">Pool</param>
	public void ClearMarkers(MarkerType Type)
	{
		// Destroy
		foreach(MarkerData MarkerData in Markers[(int)Type].Data)
		{
			GameObject.Destroy(MarkerData.Obj);
		}

		// Wipe references
		Markers[(int)Type].Data.Clear();
	}

	/// <summary>
	/// Creates a marker template pool for use
	/// Note: You can plug in a collection of Vector3 data in order to 
	/// pre-assign positions onto each object, but this will need to match up
	/// </summary>
	/// <param name="Type">Pool</param>
	/// <param name="Amount">Pool size. Objects are disabled by default</param>
	/// <param name="LocationData">Optional. Pre-assign positions for each object.</param>
	public void CreateMarkerPool(MarkerType Type, int Amount, List<Vector3> LocationData = null)
	{
		// Wipe any old data (should be null)
		ClearMarkers(Type);
		
		for(int i = 0; i < Amount; i++)
		{
			Vector3 Position = ((LocationData != null) && (LocationData.Count > i)) ? LocationData[i] : Vector3.zero;
			CreateMarker(Type, Position, Vector3.one, Color.white, false, false, false, MarkerStates.Hidden, MarkerSprites.Default, MarkerSprites.DefaultOffScreen);
		}
	}

	/// <summary>
	/// Creates a single marker template with default properties
	/// </summary>
	/// <param name="Type">Which pool to use</param>
	/// <param name="LocationData">Marker location</param>
	/// <returns>Returns an ID for the marker creator (Optional for SetX)</returns>
	public int CreateMarker(MarkerType Type, Vector3 LocationData)
	{
		return CreateMarker(Type, LocationData, Vector3.one, Color.white, false, false, false, MarkerStates.Hidden, MarkerSprites.Default, MarkerSprites.DefaultOffScreen);
	}

	/// <summary>
	/// Creates a single marker template
	/// </summary>
	/// <param name="Type">Which pool to use</param>
	/// <param name="LocationData">Marker location</param>
	/// <param name="Scale">Marker scale</param>
	/// <param name="Color">Marker color</param>
	/// <param name="AlwaysVisible">If true: Marker is always on screen. It'll pin to the circle</param>
	/// <param name="RotateAway">If true: Marker will orient its angle away from minimap center</param>
	/// <returns>A reference ID to the created marker</returns>
	public int CreateMarker(MarkerType Type, Vector3 LocationData, Vector3 Scale, Color Color, bool AlwaysVisible, bool RotateAway)
	{
		return CreateMarker(Type, LocationData, Scale, Color, AlwaysVisible, RotateAway, false, MarkerStates.Hidden, MarkerSprites.Default, MarkerSprites.DefaultOffScreen);
	}

	/// <summary>
	/// Creates a single marker template
	/// </summary>
	/// <param name="Type">Which pool to use</param>
	/// <param name="LocationData">Marker location</param>
	/// <param name="Scale">Marker scale</param>
	/// <param name="Color">Marker color</param>
	/// <param name="AlwaysVisible">If true: Marker is always on screen. It'll pin to the circle</param>
	/// <param name="RotateAway">If true: Marker will orient its angle away from minimap center</param>
	/// <returns>A reference ID to the created marker</returns>
	public int CreateMarker(MarkerType Type, Vector3 LocationData, Vector3 Scale, Color Color, bool AlwaysVisible, bool RotateAway, bool RotateAwayOffScreen, MarkerStates State, MarkerSprites Sprite, MarkerSprites OffScreenSprite)
	{
		GameObject marker = NGUITools.AddChild(MinimapContainer, IconTemplate);
		Markers[(int)Type].Data.Add(new MarkerData(marker, LocationData, Scale, Color, AlwaysVisible, RotateAway, RotateAwayOffScreen, State, Sprite, OffScreenSprite));
		return (Markers[(int)Type].Data.Count - 1);
	}

	/// <summary>
	/// Changes the sprite of a marker
	/// </summary>
	/// <param name="Type">Which pool to use</param>
	/// <param name="ID">Marker ID</param>
	/// <param name="Sprite">Sprite Enum reference</param>
	public void SetMarkerSprite(MarkerType Type, int ID, MarkerSprites Sprite)
	{
		Markers[(int)Type].Data[ID].Sprite = Sprite;
	}

	/// <summary>
	/// Changes the offscreen sprite of a marker
	/// </summary>
	/// <param name="Type">Which pool to use</param>
	/// <param name="ID">Marker ID</param>
	/// <param name="OffScreenSprite">Sprite Enum reference</param>
	public void SetMarkerOffScreenSprite(MarkerType Type, int ID, MarkerSprites OffScreenSprite)
	{
		Markers[(int)Type].Data[ID].OffScreenSprite = OffScreenSprite;
	}

	/// <summary>
	/// Changes the marker location
	/// </summary>
	/// <param name="Type">Which pool</param>
	/// <param name="ID">Marker ID</param>
	/// <param name="Location">Location vector</param>
	public void SetMarkerLocation(MarkerType Type, int ID, Vector3 Location)
	{
		Markers[(int)Type].Data[ID].Location = Location;
	}

	/// <summary>
	/// Changes the marker scale
	/// </summary>
	/// <param name="Type">Which pool</param>
	/// <param name="ID">Marker ID</param>
	/// <param name="Scale">Scale vector</param>
	public void SetMarkerScale(MarkerType Type, int ID, Vector3 Scale)
	{
		Markers[(int)Type].Data[ID].Scale = Scale;
	}

	/// <summary>
	/// Changes the marker color
	/// </summary>
	/// <param name="Type">Which pool</param>
	/// <param name="ID">Marker ID</param>
	/// <param name="Color">Color</param>
	public void SetMarkerColor(MarkerType Type, int ID, Color Color)
	{
		Markers[(int)Type].Data[ID].Color = Color;
	}

	/// <summary>
	/// Changes the marker rotation orientation angle.
	/// </summary>
	/// <param name="Type">Which pool</param>
	/// <param name="ID">Marker ID</param>
	/// <param name="RotateAway">If true: Marker will orient its angle away from minimap center</param>
	public void SetMarkerRotateAway(MarkerType Type, int ID, bool RotateAway)
	{
		Markers[(int)Type].Data[ID].RotateAway = RotateAway;
	}

	/// <summary>
	/// Changes the marker rotation orientation angle.
	/// </summary>
	/// <param name="Type">Which pool</param>
	/// <param name="ID">Marker ID</param>
	/// <param name="RotateAwayOffScreen">If true: Marker will orient its angle away from minimap center while off screen</param>
	public void SetMarkerRotateAwayOffScreen(MarkerType Type, int ID, bool RotateAwayOffScreen)
	{
		Markers[(int)Type].Data[ID].RotateAwayOffScreen = RotateAwayOffScreen;
	}

	/// <summary>
	/// Changes the always on screen property. Use this to switch from off -> on and vice-versa 
	/// </summary>
	/// <param name="Type">Which pool</param>
	/// <param name="ID">Marker ID</param>
	/// <param name="AlwaysVisible">If true: Marker is always on screen. It'll pin to the circle</param>
	public void SetMarkerAlwaysVisible(MarkerType Type, int ID, bool AlwaysVisible)
	{
		Markers[(int)Type].Data[ID].AlwaysVisible = AlwaysVisible;
	}

	/// <summary>
	/// Changes the marker state
	/// </summary>
	/// <param name="Type">Which pool</param>
	/// <param name="State">State enum reference</param>
	/// <param name="ID">Marker ID</param>
	public void SetMarkerState(MarkerType Type, MarkerStates State, int ID)
	{
		Markers[(int)Type].Data[ID].State = State;
		switch(State)
		{
			case MarkerStates.Hidden: case MarkerStates.Disabled:
				Markers[(int)Type].Data[ID].Obj.SetActive(false);
				break;
			case MarkerStates.Visible:
				Markers[(int)Type].Data[ID].Obj.SetActive(true);
				break;
		}
	}

	// Update minimap
	private void Update()
	{
		if( !StateManager.shouldThingsTick || !UpdatingEnabled )
		{
			return;
		}
		Vector3 CamPosition = CamEffects.currentCamera.transform.position;
		float CosY = 0, SinY = 0;
		if (MinimapCamera.Instance.DoRotate)
		{
			float y = MinimapCamera.Instance.SelfCamera.transform.rotation.eulerAngles.y;
			SinY = Mathf.Sin(Mathf.Deg2Rad * y);
			CosY = Mathf.Cos(Mathf.Deg2Rad * y);
		}
		
		for(int i = 0; i < Markers.Count; i++)	// Each Marker Type in Minimap
		{
			List<MarkerData> MarkerData = Markers[i].Data;

			for(int j = 0; j < MarkerData.Count; j++)	// Marker in Type
			{
				MarkerData Marker = MarkerData[j];
				// Huge performance savings if we skip disabled entirely
				if(Marker.State == MarkerStates.Disabled)	
				{
					continue;
				}

				// Check if object is in zoomed in bounds of circle
				float DistSquared = Vector3.SqrMagnitude(CamPosition - Marker.Location);
				float ZoomedCircleSize = Mathf.Pow((MinimapSize * ZoomLevel), 2);
				bool IsOffScreen = DistSquared >= ZoomedCircleSize;

				if(!IsOffScreen || Marker.AlwaysVisible)
				{
					bool UseOffScreenObj = Marker.AlwaysVisible && IsOffScreen;
					// Marker is visible or pinned to circle
					if(Marker.AlwaysVisible)
					{
						DistSquared = Mathf.Clamp(DistSquared, 0, ZoomedCircleSize);
					}
					float Dist = Mathf.Sqrt(DistSquared);
					SetMarkerState((MarkerType)i, MarkerStates.Visible, j);

                    Vector3 NewPosition = (Marker.Location - CamPosition).normalized;
                    NewPosition.Scale(Vector3.one * Dist / ZoomLevel);

                    // rotate marker position for rotating minimap
                    if (MinimapCamera.Instance.DoRotate)
                    {
                        Vector3 oldPosition = NewPosition;
                        NewPosition.x = CosY * oldPosition.x - SinY * oldPosition.z;
                        NewPosition.z = SinY * oldPosition.x + CosY * oldPosition.z;
                    }

                    // set marker transform
                    NewPosition.y = NewPosition.z;
                    Marker.Obj.transform.localPosition = NewPosition;

                    // update sprite
                    UISprite ObjSprite = Marker.uiSprite;
                    string SpriteName = MarkerSpriteNames[(int)(UseOffScreenObj ? Marker.OffScreenSprite : Marker.Sprite)];
					if(ObjSprite.spriteName != SpriteName)
					{
						ObjSprite.spriteName = SpriteName;
					}

                    // update color
                    if (Marker.Color.r != ObjSprite.color.r ||
                        Marker.Color.g != ObjSprite.color.g ||
                        Marker.Color.b != ObjSprite.color.b ||
                        Marker.Color.a != ObjSprite.color.a)
                    {
                        ObjSprite.color = Marker.Color;
                    }

                    // Update scale
                    Vector3 ScaledScale = Marker.Scale;
                    if (UseOffScreenObj)
                    {
                        ScaledScale *= offScreenMarkerScale;
                    }
					Marker.Obj.transform.localScale = ScaledScale;

                    // rotate marker arrow icon is hidden (we can't re-use one icon with arrow)
					if(Marker.RotateAway && !UseOffScreenObj
					   || Marker.RotateAwayOffScreen && UseOffScreenObj)
					{	// Rotate marker away from center of circle
						Marker.Obj.transform.LookAt(MinimapContainer.transform.position);
						Vector3 MarkerRot = Marker.Obj.transform.localEulerAngles;
						while(MarkerRot.x >= 180)
						{
							MarkerRot.x -= 360f;
						}
						Marker.Obj.transform.localEulerAngles = new Vector3 (0, 0, (MarkerRot.y <= 180) ? Mathf.Abs(MarkerRot.x - 90) : MarkerRot.x - 90);
					}
				}
				else
				{	// Marker is outside circle
					SetMarkerState((MarkerType)i, MarkerStates.Hidden, j);
					continue;
				}
			}
		}
	}

	/// <summary>
	/// Zooms out the circle to show more of the world
	/// </summary>
	public void ZoomOut()
	{
		float ZoomInc = 0.5f;
        if (ZoomLevel < 3.0f)
            ZoomLevel += ZoomInc;
	}

	/// <summary>
	/// Zooms in the circle to show a smaller part of the world map
	/// </summary>
	public void ZoomIn()
	{
		float ZoomInc = 0.5f;
        if (ZoomLevel > 0.5f)
            ZoomLevel -= ZoomInc;
	}
}
