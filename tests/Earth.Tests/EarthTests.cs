/*
 * Checks the globe example end to end through EarthScene. Each test plays commands such as frames,
 * show, drag, click and scroll, then asserts on the Describe line, on Facing, or on the lat/lon
 * pairs that EarthManager.OnClickLatLon raises into clicks. Timings come from the fixed 1/60 s
 * frame, so 60 frames are one second.
 */
using System.Collections.Generic;
using System.Reflection;
using Earth.Example;
using Earth.States;
using UnityEngine;
using Xunit;

// The tests share Unity's static state (Time, Input, EarthManager.Instance), so they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Earth.Tests
{
    // Each test loads the example's scene afresh and plays the example's commands on it, as the start does.
    public class EarthTests
    {
        private readonly EarthScene scene;
        private readonly List<(float lat, float lon)> clicks = new List<(float, float)>();

        public EarthTests()
        {
            // PlayerLoop's component list is static, so the previous test's behaviours would
            // otherwise keep receiving frames; Unload also sends them OnDestroy first.
            PlayerLoop.Unload();
            scene = new EarthScene();
            // OnClickLatLon is static; as the last test asserts, Unload drops earlier
            // subscriptions, so clicks only gathers this test's clicks.
            EarthManager.OnClickLatLon += (lat, lon) => clicks.Add((lat, lon));
        }

        private void Run(params string[] commands)
        {
            foreach (var command in commands)
            {
                // The command is the failure message, so a line that Run rejects names itself.
                Assert.True(scene.Run(command), command);
            }
        }

        private void Shows(params string[] parts)
        {
            var screen = scene.Describe();
            foreach (var part in parts)
            {
                // A substring match, so a part such as "light=on:1.00" checks the flag and the
                // scale together.
                Assert.Contains(part, screen);
            }
        }

        [Fact]
        public void Start_ShowsScreenSizedRenderTextureFromTheCameraAndSpins()
        {
            // One frame runs Awake and then Start on every behaviour.
            Run("frames 1");

            var texture = Assert.IsType<RenderTexture>(scene.Image.texture);
            Assert.Equal((Screen.width, Screen.height), (texture.width, texture.height));
            Assert.Same(texture, scene.Manager.EarthCamera.Camera.targetTexture);
            Assert.IsType<IdleRotationState>(scene.Manager.Earth.CurrentState);
        }

        [Fact]
        public void IdleSpin_TurnsTheGlobeADegreeASecond()
        {
            // One second of idle spin should face longitude 1 within 0.05.
            Run("frames 60");

            Assert.Equal(1f, scene.Facing().Value.y, 0.05f);
        }

        [Fact]
        public void ShowPlace_TurnsToThePlaceThenLightsPointsAndZooms()
        {
            // Ten frames in, the globe is still turning: the light and pointer are off and the
            // camera is still at the far shot.
            Run("frames 1", "show 48.85 2.35 Paris", "frames 10");
            Shows("state=ShowPlaceState", "label=Paris", "light=off", "pointer=off", "camera=-6.00");

            Run("frames 600");
            // After 600 frames (ten seconds) the centre faces the requested place, and the pointer
            // sits at the screen centre, 400,300.
            Shows("facing=48.85,2.35", "light=on:1.00", "pointer=on:400,300", "camera=-2.50");
        }

        [Fact]
        public void SetIdle_PutsLightAndPointerOffAndZoomsOutAfterHalfASecond()
        {
            Run("frames 1", "show 48.85 2.35 Paris", "frames 600", "idle", "frames 20");
            // Twenty frames are a third of a second, under the half second, so the camera is still
            // close; after 100 more it is back at the far shot.
            Shows("state=IdleRotationState", "light=off", "pointer=off", "camera=-2.50");

            Run("frames 100");
            Shows("camera=-6.00");
        }

        [Fact]
        public void HideAndShowEarth_TurnGlobeAndCameraOffAndOn()
        {
            Run("frames 1", "earth hide");
            Shows("facing=none", "earth=off");
            // The camera's own flag is read directly, since Describe has no field for it.
            Assert.False(scene.Manager.EarthCamera.gameObject.activeSelf);

            Run("earth show");
            Shows("earth=on");
            Assert.True(scene.Manager.EarthCamera.gameObject.activeSelf);
        }

        [Fact]
        public void Canvas_GrowsToFullSizeAndFadesAway()
        {
            Run("frames 1", "canvas show", "frames 30");
            Shows("canvas=400x300:1.00");

            Run("canvas hide", "frames 30");
            Shows("canvas=0x0:0.00");
        }

        [Fact]
        public void Drag_TurnsTheGlobeThenSpinsFourSecondsAfterRelease()
        {
            Run("frames 1", "drag 400 300 450 300");
            // A 50-pixel drag to the right leaves the centre at about longitude -5.
            Assert.Equal(-5f, scene.Facing().Value.y, 0.1f);

            // 230 frames after the release frame are about 3.83 s, still short of four seconds; 20
            // more make about 4.17 s.
            Run("frames 230");
            Shows("state=DoNothingState");
            Run("frames 20");
            Shows("state=IdleRotationState");
        }

        [Fact]
        public void Click_RaisesLatLonUnderTheMouseAndBlocksZoom()
        {
            // With the globe facing Paris, a click at the centre should land within half a degree
            // of it.
            Run("frames 1", "show 48.85 2.35 Paris", "frames 600", "click 400 300");

            var (lat, lon) = Assert.Single(clicks);
            Assert.Equal(48.85f, lat, 0.5f);
            Assert.Equal(2.35f, lon, 0.5f);
            Shows("blockZoom=True");
        }

        [Fact]
        public void Click_OffTheGlobeOrDraggedOver2Pixels_RaisesNothing()
        {
            // Point 10,10 misses the globe, and the state stays idle.
            Run("frames 1", "click 10 10");
            Shows("state=IdleRotationState");
            Run("drag 400 300 403 300");
            Assert.Empty(clicks);

            // A 3-pixel drag raises nothing, while a 2-pixel one still counts as a click.
            Run("drag 400 300 402 300");
            Assert.Single(clicks);
        }

        [Fact]
        public void Scroll_ZoomsBetweenFarAndCloseShotAndPicksAtFullZoom()
        {
            // Zooming out past the far shot stays at -6.00.
            Run("frames 1", "scroll -5");
            Shows("camera=-6.00");
            Run("scroll 1");
            // One wheel step moves 0.35, a tenth of the 3.5 between the two shots; three steps
            // give the -4.95 of the hover test.
            Shows("camera=-5.65");

            // The scroll command doesn't move the mouse, so it is set by hand to the screen
            // centre, where the globe is hit.
            Input.mousePosition = new Vector3(400, 300, 0);
            Run("scroll 20");
            // Twenty steps overshoot and stop at the close shot; reaching full zoom raises one
            // click at the mouse.
            Shows("camera=-2.50", "blockZoom=True");
            Assert.Single(clicks);
        }

        [Fact]
        public void ZoomBlocker_BlocksWheelAndClicksWhileThePointerIsOverIt()
        {
            // While the pointer is over the zoom blocker, neither the wheel nor the click has any
            // effect.
            Run("frames 1", "hover on", "scroll 3", "click 400 300");
            Shows("state=IdleRotationState", "camera=-6.00", "blockZoom=True");
            Assert.Empty(clicks);

            Run("hover off", "scroll 3");
            Shows("camera=-4.95", "blockZoom=False");
        }

        [Fact]
        public void Reset_PutsZoomCameraAndRotationBack()
        {
            // "camera reset" only moves the camera back; blockZoom stays set until "reset".
            Run("frames 1", "show 48.85 2.35 Paris", "frames 600", "click 400 300", "camera reset");
            Shows("camera=-6.00", "blockZoom=True");

            Run("reset");
            // The one frame played after "reset" spins 1/60 of a degree, about 0.017, which prints
            // as 0.02.
            Shows("state=IdleRotationState", "facing=0.00,0.02", "camera=-6.00", "blockZoom=False");
        }

        [Fact]
        public void Unload_ClearsInstanceListenersAndEvents()
        {
            Run("frames 1");
            var earth = scene.Manager.Earth;

            PlayerLoop.Unload();
            Assert.Null(EarthManager.Instance);
            // The private OnStateEnter field is read by reflection; it is null once its listeners
            // are gone.
            Assert.Null(typeof(Earth).GetField("OnStateEnter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(earth));
            EarthManager.ShowPlace(48.85f, 2.35f, "Paris");
            Assert.IsType<IdleRotationState>(earth.CurrentState);

            // A new scene gets no frame before the click; the click's two frames run Awake and
            // Start, and no click reaches this test's earlier handler.
            var next = new EarthScene();
            Assert.True(next.Run("click 400 300"));
            Assert.Empty(clicks);
        }
    }
}
