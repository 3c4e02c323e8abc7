/*
 * Checks MinimapManager through its marker pools and the icon objects it places under
 * MinimapContainer, after the game has run some ticks. Positions are checked against the current
 * camera: a marker's local position is its world offset from that camera, turned by the minimap
 * camera's yaw.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MinimapTests
	{
		static MinimapManager Map { get { return MinimapManager.Instance; } }

		// A marker of the Waypoint pool, shown, and its icon object.
		static Transform Marker(Vector3 location, out int id)
		{
			id = Map.CreateMarker(MinimapManager.MarkerType.Waypoint, location);
			Map.SetMarkerState(MinimapManager.MarkerType.Waypoint, MinimapManager.MarkerStates.Visible, id);
			// The icon is taken as the container's last child, so this relies on a new marker's
			// object being added after the existing ones.
			return Map.MinimapContainer.transform.GetChild(Map.MinimapContainer.transform.childCount - 1);
		}

		static Transform Landmark()
		{
			// The landmark is the one icon whose sprite is either a Default one or the four-star
			// one; its sprite changes when it goes off screen.
			foreach (Transform t in Map.MinimapContainer.transform)
				if (t.GetComponent<UISprite>().spriteName.StartsWith("Default") || t.GetComponent<UISprite>().spriteName == "ng_tex_4star_fourstar") return t;
			return null;
		}

		[Fact]
		public void MarkersStandInsideTheCircleHideOutsideOrPinToItsEdge()
		{
			string s = Game.InGame("tick 5");
			int id;
			Transform marker = Marker(new Vector3(30f, 0f, 50f), out id);
			Map.SetMarkerColor(MinimapManager.MarkerType.Waypoint, id, Color.blue);
			Map.SetMarkerScale(MinimapManager.MarkerType.Waypoint, id, Vector3.one * 2f);
			Map.SetMarkerSprite(MinimapManager.MarkerType.Waypoint, id, MinimapManager.MarkerSprites.Collectable);
			Game.Run("tick 1");
			Vector3 v = new Vector3(30f, 0f, 50f) - CamEffects.currentCamera.transform.position;
			Assert.True(marker.gameObject.activeSelf);
			// The offset of (30, 0, 50) from the camera appears as (v.x, v.z, v.z): the world z
			// feeds both the local y and the local z.
			Assert.True(Vector3.Distance(new Vector3(v.x, v.z, v.z), marker.localPosition) < 0.01f);
			Assert.Equal("Collectable", marker.GetComponent<UISprite>().spriteName);
			Assert.Equal(Color.blue, marker.GetComponent<UISprite>().color);
			Assert.Equal(Vector3.one * 2f, marker.localScale);
			Assert.Equal("ng_tex_4star_fourstar", Landmark().GetComponent<UISprite>().spriteName);

			// Four hundred units south, the waypoint is hidden while the landmark stays shown,
			// pinned at radius 120 in the local x-z plane with the off-screen sprite, the
			// off-screen scale and a non-zero turn.
			Game.Run("goto 0 -400", "tick 200");
			Assert.False(marker.gameObject.activeSelf);
			Transform pinned = Landmark();
			Assert.True(pinned.gameObject.activeSelf);
			Assert.Equal("DefaultOffScreen", pinned.GetComponent<UISprite>().spriteName);
			Assert.Equal(120f, new Vector2(pinned.localPosition.x, pinned.localPosition.z).magnitude, 1);
			Assert.Equal(Vector3.one * Map.offScreenMarkerScale, pinned.localScale);
			Assert.NotEqual(0f, pinned.localEulerAngles.z);
			// The log of the start together with the last 50 ticks holds just one marker creation.
			Assert.Single(Regex.Matches(s + Game.Run("tick 50"), "Created marker with id"));
		}

		[Fact]
		public void ZoomStepsByHalvesBetweenHalfAndThree()
		{
			Game.InGame();
			// Three zoom-ins end at 0.5 and eight zoom-outs end at 3; eight half-steps from 0.5
			// would reach 4.5, so 3 is the upper limit the zoom is held at.
			for (int i = 0; i < 3; i++) Game.Run("send Minimap ZoomIn");
			Assert.Equal(0.5f, Map.ZoomLevel);
			for (int i = 0; i < 8; i++) Game.Run("send Minimap ZoomOut");
			Assert.Equal(3f, Map.ZoomLevel);
			Game.Run("tick 1");
			// Zoom 3 gives an orthographic size of 300, and the minimap camera sits 200 up, over
			// the main camera's x and z.
			Assert.Equal(300f, MinimapCamera.Instance.SelfCamera.orthographicSize);
			Vector3 cam = CamEffects.currentCamera.transform.position;
			Assert.Equal(new Vector3(cam.x, 200f, cam.z), MinimapCamera.Instance.transform.position);
		}

		[Fact]
		public void TheMapTurnsWithTheCameraUnlessThePlayerIconTurns()
		{
			Game.InGame();
			Motorcycle_Controller.playerCar.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			Game.Run("tick 200");
			Transform icon = GameObject.Find("PlayerIcon").transform;
			// With the car turned to 90 degrees and 200 ticks to settle, the map's yaw matches the
			// main camera's and the player icon shows 45.
			Assert.Equal(CamEffects.currentCamera.transform.eulerAngles.y, MinimapCamera.Instance.transform.eulerAngles.y, 1);
			Assert.Equal(45f, icon.localEulerAngles.z, 1);
			int id;
			Transform marker = Marker(new Vector3(0f, 0f, 50f), out id);
			Game.Run("tick 1");
			Vector3 v = new Vector3(0f, 0f, 50f) - CamEffects.currentCamera.transform.position;
			float yaw = MinimapCamera.Instance.transform.eulerAngles.y * Mathf.Deg2Rad;
			// The offset is turned by the map's yaw, so its local z is sin(yaw)·x + cos(yaw)·z.
			Assert.Equal(Mathf.Sin(yaw) * v.x + Mathf.Cos(yaw) * v.z, marker.localPosition.z, 1);

			// Once the icon rotates, the map stays at yaw 0 after being reset and the icon shows
			// 135; with sin 0 = 0 and cos 0 = 1, the marker's z is the raw offset z.
			icon.gameObject.AddComponent<PlayerMinimapIcon>().DoRotate = true;
			MinimapCamera.Instance.transform.rotation = Quaternion.identity;
			Game.Run("tick 1");
			Assert.Equal(0f, MinimapCamera.Instance.transform.eulerAngles.y);
			Assert.Equal(135f, icon.localEulerAngles.z, 1);
			Assert.Equal(v.z, marker.localPosition.z, 1);
		}

		[Fact]
		public void TheToggleStopsAndResumesTheUpdatesAndClearingRemovesTheMarkers()
		{
			Game.InGame("tick 5");
			int id;
			Transform marker = Marker(new Vector3(0f, 0f, 50f), out id);
			Game.Run("tick 1");
			Vector3 before = marker.localPosition;
			// Switched off, the manager leaves the marker where it was even after the car moves 20
			// units over 20 ticks; switched back on, a single tick moves it.
			Map.ToggleScriptActive(false);
			Game.Run("goto 0 20", "tick 20");
			Assert.Equal(before, marker.localPosition);
			Map.ToggleScriptActive(true);
			Game.Run("tick 1");
			Assert.NotEqual(before, marker.localPosition);
			// Clearing removes every icon object, so the container is empty after a tick.
			Map.ClearAllMarkers();
			Game.Run("tick 1");
			Assert.Equal(0, Map.MinimapContainer.transform.childCount);
		}
	}
}
