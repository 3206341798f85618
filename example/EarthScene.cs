// The scene, as Unity would load it from its scene file: the objects are made and their [SerializeField] fields set
// by reflection. Run plays one of the example's commands on it; Describe tells what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Earth.Runtime;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Earth.Example
{
    /// <summary>
    /// The constructor only builds and wires objects; Awake and Start of every behaviour wait for
    /// the first frame that Run plays.
    /// </summary>
    public class EarthScene
    {
        public readonly EarthManager Manager;
        public readonly RawImage Image;
        private readonly EarthCanvas canvas;
        private readonly CanvasGroup canvasGroup;
        private readonly RectTransform pointer;
        /// <summary>
        /// The object that "hover on" points the EventSystem at, so any pointer enter or exit
        /// handler on it is called.
        /// </summary>
        private readonly GameObject zoomBlocker;
        private readonly EventSystem eventSystem;
        private readonly TextMeshProUGUI label;

        public EarthScene()
        {
            // Lat holds Lon, which holds the globe collider and CityLight, so a rotation on either
            // transform also turns the collider that Facing and clicks raycast against.
            var earth = new GameObject("Earth").AddComponent<Earth>();
            var lat = Child("Lat", earth.transform);
            var lon = Child("Lon", lat);
            Child("Globe", lon).gameObject.AddComponent<SphereCollider>().radius = 1;
            var cityLight = Child("CityLight", lon);
            // CityLight starts inactive, and with it PointerTarget and Scaler below it, because
            // activeInHierarchy follows the parents.
            cityLight.gameObject.SetActive(false);
            // At local z -1 on a globe of radius 1, so with no rotation it sits on the surface
            // point nearest the camera, which stands at z -6 looking along +z; that point projects
            // to the screen centre 400,300.
            var pointerTarget = Child("PointerTarget", cityLight, -1);
            Set(earth, "cityLight", cityLight.gameObject, "cityLightScaler", Child("Scaler", cityLight, -1), "latTransform", lat, "lonTransform", lon);

            var camera = new GameObject("EarthCamera").AddComponent<Camera>();
            var earthCamera = camera.gameObject.AddComponent<EarthCamera>();
            // Far and close shots put the camera 6 and 2.5 units in front of the globe, so
            // Describe's camera=-6.00 and camera=-2.50 mark the two ends of the zoom.
            Set(earthCamera, "EarthCameraShotFar", new Vector3(0, 0, -6), "EarthCameraShotClose", new Vector3(0, 0, -2.5f), "earthCamera", camera);
            camera.transform.position = new Vector3(0, 0, -6);

            Image = new GameObject("EarthImage").AddComponent<RawImage>();
            label = new GameObject("CityTooltip").AddComponent<TextMeshProUGUI>();
            Manager = new GameObject("EarthManager").AddComponent<EarthManager>();
            Set(Manager, "earth", earth, "earthCamera", earthCamera, "earthImage", Image, "cityTooltipLabel", label);
            Manager.AcceptsClicks = true;
            // Its Awake makes it EventSystem.current, and that happens only on the first frame.
            eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();

            var canvasObject = new GameObject("EarthCanvas");
            // 400x300 is the full size that the tests expect "canvas show" to grow the panel to.
            canvasObject.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 300);
            canvasGroup = canvasObject.AddComponent<CanvasGroup>();
            canvas = canvasObject.AddComponent<EarthCanvas>();
            Set(canvas, "rect", canvasObject.transform, "canvas", canvasGroup, "speed", 2f);

            pointer = new GameObject("Pointer").AddComponent<RectTransform>();
            // The EarthPointer is kept in no field; PlayerLoop's component list is what keeps it
            // receiving frames.
            Set(new GameObject("EarthPointer").AddComponent<EarthPointer>(), "pointer", pointer, "pointerTarget", pointerTarget, "earthCamera", camera, "earth", earth);

            zoomBlocker = new GameObject("ZoomBlocker");
            // Init runs now, before Awake of any behaviour.
            zoomBlocker.AddComponent<EarthZoomBlocker>().Init(Manager);
        }

        private static Transform Child(string name, Transform parent, float z = 0)
        {
            var child = new GameObject(name).transform;
            child.parent = parent;
            // z places the child along its parent's local z axis, e.g. -1 puts PointerTarget and
            // Scaler one radius toward the camera.
            child.localPosition = new Vector3(0, 0, z);
            return child;
        }

        private static void Set(object target, params object[] namesAndValues)
        {
            // Arguments come in name, value pairs. An odd count throws IndexOutOfRangeException at
            // the last name. A name not found among the target type's non-public instance fields
            // makes GetField return null and SetValue throw NullReferenceException. A value of the
            // wrong type makes SetValue throw ArgumentException.
            for (var i = 0; i < namesAndValues.Length; i += 2)
            {
                var field = target.GetType().GetField((string) namesAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic);
                field.SetValue(target, namesAndValues[i + 1]);
            }
        }

        // False for a line it can't read. Every command but frames, click and drag runs one frame after acting.
        public bool Run(string line)
        {
            // Empty entries are dropped, so extra spaces do no harm; an empty line leaves no
            // words, and words[0] throws IndexOutOfRangeException, which the catch turns into
            // false.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Invariant culture, so 48.85 parses the same whatever the machine's culture.
            float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            Vector3 Point(int i) => new Vector3(Number(i), Number(i + 1), 0);
            try
            {
                switch (words[0])
                {
                    case "frames": Frames(int.Parse(words[1], CultureInfo.InvariantCulture)); return true;
                    // A click is a drag with no moves: a press frame and a release frame at one
                    // point, two frames in all.
                    case "click": Drag(Point(1), Point(1), 0); return true;
                    // Ten move frames between press and release, twelve frames in all.
                    case "drag": Drag(Point(1), Point(3), 10); return true;
                    // "show 48.85 2.35 Paris" passes 48.85, 2.35 and "Paris"; a name of several
                    // words is joined back with single spaces, and show with fewer than four words
                    // falls to default and gives false.
                    case "show" when words.Length > 3: EarthManager.ShowPlace(Number(1), Number(2), string.Join(" ", words.Skip(3))); break;
                    case "idle": EarthManager.SetIdle(); break;
                    // Without a second word, words[1] throws and the line gives false; an unknown
                    // second word falls to default.
                    case "earth" when words[1] == "show": EarthManager.ShowEarth(); break;
                    case "earth" when words[1] == "hide": EarthManager.HideEarth(); break;
                    case "canvas" when words[1] == "show": canvas.ShowEarth(); break;
                    case "canvas" when words[1] == "hide": canvas.HideEarth(); break;
                    // PlayerLoop clears the delta at the end of the frame played below, so a
                    // scroll acts for one frame only.
                    case "scroll": Input.mouseScrollDelta = new Vector2(0, Number(1)); break;
                    case "hover" when words[1] == "on": eventSystem.MovePointer(zoomBlocker); break;
                    case "hover" when words[1] == "off": eventSystem.MovePointer(null); break;
                    case "reset": Manager.ResetClicker(); break;
                    case "camera" when words[1] == "reset": Manager.EarthCamera.ResetCamera(); break;
                    default: return false;
                }
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
            {
                return false;
            }

            Frames(1);
            return true;
        }

        private static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                // A fixed step of 1/60 s, so "frames 60" adds one second to Time.time.
                PlayerLoop.RunFrame(1f / 60);
            }
        }

        // Press at from (one frame), move to to in moves frames, release (one frame).
        private static void Drag(Vector3 from, Vector3 to, int moves)
        {
            Input.mousePosition = from;
            Input.mouseButtonPressed = true;
            Frames(1);
            // With moves 0 the loop doesn't run, so there is no division by zero; for "drag 400
            // 300 450 300" the mouse goes to 405, 410 and so on up to 450 over ten frames.
            for (var i = 1; i <= moves; i++)
            {
                Input.mousePosition = Vector3.Lerp(from, to, (float) i / moves);
                Frames(1);
            }

            // PlayerLoop clears the pressed and released flags after each frame, so the press is
            // seen in the first frame only and the release in the last.
            Input.mouseButtonReleased = true;
            Frames(1);
        }

        // The lat/lon at the screen's centre, turned into degrees as EarthManager does; null off the globe.
        public Vector2? Facing()
        {
            // The centre (400, 300) of the 800x600 screen.
            var ray = Manager.EarthCamera.Camera.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            if (!Physics.Raycast(ray, out var hit))
            {
                return null;
            }

            // Texture v from 0 to 1 maps to latitude -90 to 90, and u to longitude -180 to 180; u
            // of 0.5 + 1/360 gives longitude 1.
            return new Vector2((hit.textureCoord.y - 0.5f) * 180, (hit.textureCoord.x - 0.5f) * 360);
        }

        public string Describe()
        {
            var earth = Manager.Earth;
            // Two decimals in invariant culture, e.g. 48.85,2.35; "none" when the ray misses the
            // globe.
            var facing = Facing() is Vector2 f ? FormattableString.Invariant($"{f.x:F2},{f.y:F2}") : "none";
            var size = ((RectTransform) canvas.transform).sizeDelta;
            // Each value is one key=value word, so tests can match a part with Contains; a missing
            // state prints as "state=" with nothing after it.
            return FormattableString.Invariant($"state={earth.CurrentState?.GetType().Name} facing={facing} camera={Manager.EarthCamera.transform.localPosition.z:F2} label={label.text} light={OnOff(earth.CityLight)}:{earth.CityLightScaler.localScale.x:F2} pointer={OnOff(pointer.gameObject)}:{pointer.position.x:F0},{pointer.position.y:F0} canvas={size.x:F0}x{size.y:F0}:{canvasGroup.alpha:F2} earth={OnOff(earth.gameObject)} blockZoom={Manager.BlockZoom}");
        }

        /// <summary>
        /// Reads the object's own flag only, so a child under an inactive parent still reads "on".
        /// </summary>
        private static string OnOff(GameObject gameObject) => gameObject.activeSelf ? "on" : "off";
    }
}
