using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Play
{
    // Does Unity's part: the project context, the scenes (their installers and the objects they look up),
    // the frame loop and the typed commands.
    public class GameHost
    {
        private readonly TextWriter _output;
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private double _frameEnd;

        public GameHost(TextWriter output)
        {
            _output = output;
        }

        public bool Quit { get; private set; }

        // As on a device, a frame lasts its step on the wall clock, where the game's own timers run (play sets it;
        // tests drive the frames as fast as they go).
        public bool WallClock { get; set; }

        public void Boot(string firstScene = "Splash")
        {
            SceneManager.ScenesInBuild = Scenes.Names;
            SceneManager.SceneBuilder = Scenes.Build;
            Scenes.CreateProjectContext();
            SceneManager.LoadScene(firstScene);
        }

        public void Execute(string line)
        {
            // The first word is the command and the rest, trimmed, is its argument; a line with
            // one word gets an empty argument.
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts[0])
            {
                case "":
                    break;
                case "wait":
                    // float.Parse throws on an empty or non-numeric argument, so "wait" with no
                    // seconds stops the run with a FormatException.
                    Wait(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Click(argument);
                    break;
                case "screen":
                    Screen();
                    break;
                case "key":
                    Key(argument);
                    break;
                case "drag":
                    var drag = System.Text.RegularExpressions.Regex.Split(argument, " (?!#)"); // ' #2' stays with its name
                    DragCommand(drag);
                    break;
                case "quit":
                    Application.Quit(); // as closing the app on a device: OnApplicationQuit reaches the game
                    Quit = true;
                    break;
                default:
                    _output.WriteLine("unknown command: " + parts[0] + " (click <name>, key <KeyCode>, drag <name> <dx> <dy> <seconds>, drag <name> <onto name>, wait <seconds>, screen, quit)");
                    break;
            }
        }

        // The last three words are the move when they are numbers; else the words split where both names find an object.
        private void DragCommand(string[] words)
        {
            var n = words.Length;
            var style = NumberStyles.Float | NumberStyles.AllowThousands;
            // With AllowThousands "1,000" parses as 1000. n >= 4 keeps at least one word for the
            // name in front of the three numbers.
            if (n >= 4 && float.TryParse(words[n - 3], style, CultureInfo.InvariantCulture, out var dx)
                && float.TryParse(words[n - 2], style, CultureInfo.InvariantCulture, out var dy)
                && float.TryParse(words[n - 1], style, CultureInfo.InvariantCulture, out var seconds))
            {
                Drag(string.Join(" ", words, 0, n - 3), dx, dy, seconds);
                return;
            }

            // The shortest name is tried first: "Axe Cell 3" tries "Axe" onto "Cell 3", then "Axe
            // Cell" onto "3". The last split is taken even when nothing matches, so DragOnto
            // reports the missing name.
            for (var i = 1; i < n; i++)
            {
                var name = string.Join(" ", words, 0, i);
                var onto = string.Join(" ", words, i, n - i);
                if ((Find(name) != null && Find(onto) != null) || i == n - 1)
                {
                    DragOnto(name, onto);
                    return;
                }
            }

            // Reached only for a single word, where the loop has no split to try.
            _output.WriteLine("drag needs <name> <dx> <dy> <seconds> or <name> <onto name>");
        }

        public void Wait(float seconds)
        {
            // One frame per fixed step: 1 second at 0.02 is about 50 frames, and 0 seconds runs
            // none. A quit stops the wait early.
            for (float t = 0; t < seconds && !Quit; t += Time.fixedDeltaTime)
            {
                Frame();
                // A quit asked for by the game itself ends the session as the quit command does.
                Quit |= Application.IsQuitRequested;
            }
        }

        private void Frame()
        {
            PlayerLoop.RunFrame();
            if (WallClock)
            {
                // A late frame is not made up for: the next one starts from then.
                var now = _clock.Elapsed.TotalSeconds;
                // _frameEnd is never behind now, so the sleep below is never negative.
                _frameEnd = Math.Max(_frameEnd + Time.fixedDeltaTime, now);
                Thread.Sleep(TimeSpan.FromSeconds(_frameEnd - now));
            }
        }

        // The finger's events reach the game in the next frame's Update, as Unity's EventSystem sends them (so a scene
        // that they load opens at that frame's end).
        private static void InNextFrame(Action events)
        {
            // The handler unsubscribes before it runs, so it fires once even if the events throw
            // or queue more events.
            Action once = null;
            once = () =>
            {
                PlayerLoop.OnUpdate -= once;
                events();
            };
            PlayerLoop.OnUpdate += once;
        }

        public void Key(string name)
        {
            // The key name is matched without regard to case; an unknown name makes Enum.Parse
            // throw.
            Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
            Frame();
        }

        // Presses on that object, drags the finger by (dx, dy) and holds it there that long, then lifts it.
        public void Drag(string name, float dx, float dy, float seconds)
        {
            var target = Find(name);
            if (target == null)
            {
                _output.WriteLine("nothing active named " + name);
                return;
            }

            var start = ScreenPoint(target);
            // The start point is taken now, and the events are sent one frame later from that
            // point.
            var data = new PointerEventData(EventSystem.current) { position = start, pressPosition = start };
            InNextFrame(() =>
            {
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.beginDragHandler);
                data.position = start + new Vector2(dx, dy);
                data.delta = new Vector2(dx, dy);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dragHandler);
            });
            // The press and move happen in the first frame of this wait, and the finger stays down
            // for the rest of it.
            Wait(seconds);
            InNextFrame(() =>
            {
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.endDragHandler);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            });
            // This frame sends the queued end-drag and pointer-up.
            Frame();
        }

        // Drags that object with a finger and lets it go over the other one (an item onto a cell).
        public void DragOnto(string name, string onto)
        {
            var target = Find(name);
            var over = Find(onto);
            if (target == null || over == null)
            {
                _output.WriteLine("nothing active named " + (target == null ? name : onto));
                return;
            }

            // Unlike Drag, the press, move and release all arrive in the same frame, with no hold.
            var data = new PointerEventData(EventSystem.current) { position = ScreenPoint(target), pressPosition = ScreenPoint(target) };
            InNextFrame(() =>
            {
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.beginDragHandler);
                data.position = ScreenPoint(over);
                data.pointerEnter = ExecuteEvents.GetEventHandler<IEventSystemHandler>(over) ?? over; // the cell under the finger, not its picture
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dragHandler);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.endDragHandler);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            });
            Frame();
        }

        public bool Click(string name)
        {
            var target = Find(name);
            if (target == null)
            {
                _output.WriteLine("nothing active named " + name);
                return false;
            }

            var point = ScreenPoint(target);
            var data = new PointerEventData(EventSystem.current) { position = point, pressPosition = point };
            InNextFrame(() =>
            {
                var collider = target.GetComponent<Collider>();
                // The collider is looked up when the events are sent, not when the click is
                // queued.
                if (collider != null || target.GetComponent<Collider2D>() != null)
                {
                    // Unity also sends the mouse messages to the collider under the tap (the world map's buttons).
                    target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
                    target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
                }

                var receivers = new List<GameObject> { target };
                // Only a world object without a click handler of its own is reached through the
                // raycast.
                if (collider != null && ExecuteEvents.GetEventHandler<IPointerClickHandler>(target) == null)
                {
                    // A tap on a world object is a tap on the screen where it stands: the ray from there hits its collider.
                    Physics.TapTarget = collider;
                    var hits = new List<RaycastResult>();
                    EventSystem.current.RaycastAll(data, hits);
                    // If nothing is hit, every screen-wide tap handler gets the tap.
                    receivers = hits.Count > 0 ? new List<GameObject> { hits[0].gameObject } : ScreenHandlers();
                }

                foreach (var receiver in receivers)
                {
                    // This is the order Unity sends them in: down, up, then click.
                    ExecuteEvents.ExecuteHierarchy(receiver, data, ExecuteEvents.pointerDownHandler);
                    ExecuteEvents.ExecuteHierarchy(receiver, data, ExecuteEvents.pointerUpHandler);
                    ExecuteEvents.ExecuteHierarchy(receiver, data, ExecuteEvents.pointerClickHandler);
                }
            });
            Frame();
            Physics.TapTarget = null;
            // True means only that the target was found and the tap queued, not that anything took
            // the tap.
            return true;
        }

        // The pointer handlers that take taps anywhere on the screen (not a UI element, not a world object).
        private static List<GameObject> ScreenHandlers()
        {
            return PlayerLoop.AllObjects(false)
                .Where(go => !(go.transform is RectTransform) && go.GetComponent<Collider>() == null
                             && go.GetComponents<MonoBehaviour>().Any(c => c is IPointerClickHandler))
                .ToList();
        }

        public void Screen()
        {
            _output.WriteLine("== scene " + SceneManager.GetActiveScene().name);
            foreach (var go in PlayerLoop.AllObjects(false).Where(IsUi))
            {
                // An image shows its sprite's name, as the screen would show the picture.
                var sprite = Shown<Image>(go)?.sprite?.name;
                _output.WriteLine(Line(go) + (string.IsNullOrEmpty(sprite) ? "" : " [" + sprite + "]"));
            }

            // What the camera shows of the world: objects that a tap can reach, nearest first.
            var camera = Camera.main;
            // With no main camera the list is empty, because the last condition fails for every
            // object.
            var sight = PlayerLoop.AllObjects(false).Where(go => !(go.transform is RectTransform) && go.GetComponent<Collider>() != null && InSight(go) && camera != null).ToList();
            var aimed = Aimed(camera, sight);
            // At most 20 world objects are listed, nearest first.
            foreach (var go in sight.OrderBy(Distance).Take(20))
            {
                _output.WriteLine("in sight: " + go.name + " at " + Distance(go).ToString("0") + " m"
                                  + (go == aimed ? " (in the crosshair)" : ""));
            }
        }

        // The crosshair is the screen's centre: of the objects in sight, the nearest that the ray through it meets.
        private static GameObject Aimed(Camera camera, List<GameObject> sight)
        {
            if (camera == null) return null;
            var ray = camera.ScreenPointToRay(new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f));
            // A disabled collider is never aimed at. The test uses the collider's axis-aligned
            // bounds box, not its shape.
            float Hit(GameObject go) => go.GetComponent<Collider>().enabled && go.GetComponent<Collider>().bounds.IntersectRay(ray, out var d) ? d : float.PositiveInfinity;
            return sight.Where(go => Hit(go) < float.PositiveInfinity).OrderBy(Hit).FirstOrDefault();
        }

        public IEnumerable<string> ScreenLines()
        {
            return PlayerLoop.AllObjects(false).Where(IsUi).Select(Line);
        }

        private static string Line(GameObject go)
        {
            var text = Shown<Text>(go)?.text ?? Shown<TMP_Text>(go)?.text;
            // Newlines become " / " so that each object prints on one line.
            return string.IsNullOrEmpty(text) ? Path(go) : Path(go) + ": " + text.Replace("\n", " / ");
        }

        // A picture or label that is switched off does not show (an emptied cell keeps its old ones).
        private static T Shown<T>(GameObject go) where T : Behaviour
        {
            var component = go.GetComponent<T>();
            return component != null && component.enabled ? component : null;
        }

        private static bool IsUi(GameObject go)
        {
            return go.GetComponent<Graphic>() != null || go.GetComponent<TMP_Text>() != null
                || go.GetComponents<MonoBehaviour>().Any(c => c is IPointerClickHandler || c is IPointerDownHandler);
        }

        private static GameObject Find(string name)
        {
            // "<name> #2": the second of the objects that the name finds (markers that look alike).
            var nth = System.Text.RegularExpressions.Regex.Match(name, @"^(.*) #(\d+)$");
            // "#1" skips none. A "#0" gives -1, and Skip then skips nothing.
            var skip = nth.Success ? int.Parse(nth.Groups[2].Value) - 1 : 0;
            name = nth.Success ? nth.Groups[1].Value : name;
            GameObject Pick(IEnumerable<GameObject> found) => found.Skip(skip).FirstOrDefault();

            // Of world objects with the same name, the one in sight (and with a collider) is the one tapped, the nearest
            // first as screen lists them.
            var active = PlayerLoop.AllObjects(false).OrderBy(go => InSight(go) ? 0 : 1).ThenBy(go => go.GetComponent<Collider>() != null ? 0 : 1)
                .ThenBy(Distance).ToList();
            var picture = name.LastIndexOf(" [", StringComparison.Ordinal);
            // picture > 0 keeps a name that starts with " [" from being read as a picture line.
            if (picture > 0 && name.EndsWith("]"))
            {
                // A line as screen prints it: the end of a path and its picture.
                var sprite = name.Substring(picture + 2, name.Length - picture - 3);
                return Pick(active.Where(go => Shown<Image>(go)?.sprite?.name == sprite && ("/" + Path(go)).EndsWith("/" + name.Substring(0, picture))));
            }

            if (name.Contains("/"))
            {
                return Pick(active.Where(go => ("/" + Path(go)).EndsWith("/" + name))); // the end of a path shown by screen
            }

            // The tries run from exact to loose: a UI object with that name; the name or its
            // "(Clone)"; the name ignoring case and "(Clone)"; a label's text; a picture.
            return Pick(active.Where(go => go.name == name && IsUi(go)))
                ?? Pick(active.Where(go => go.name == name || go.name == name + "(Clone)"))
                ?? Pick(active.Where(go => string.Equals(go.name.Replace("(Clone)", ""), name, StringComparison.OrdinalIgnoreCase)))
                ?? Pick(active.Where(go => Shown<Text>(go)?.text == name)) // a label: the tap reaches its button
                ?? Pick(active.Where(go => "[" + Shown<Image>(go)?.sprite?.name + "]" == name)); // a picture, as screen shows it
        }

        private static bool InSight(GameObject go)
        {
            var camera = Camera.main;
            if (go.transform is RectTransform || camera == null)
            {
                // UI elements always count as in sight, and so does everything when there is no
                // main camera.
                return true;
            }

            var point = camera.WorldToScreenPoint(go.transform.position);
            // z > 0 keeps only points in front of the camera; the rest must fall inside the
            // screen.
            return point.z > 0 && point.x >= 0 && point.x <= UnityEngine.Screen.width && point.y >= 0 && point.y <= UnityEngine.Screen.height;
        }

        // A world object's distance from the camera (a UI element's is 0).
        private static float Distance(GameObject go)
        {
            var camera = Camera.main;
            return go.transform is RectTransform || camera == null ? 0f : Vector3.Distance(go.transform.position, camera.transform.position);
        }

        private static Vector2 ScreenPoint(GameObject go)
        {
            if (go.transform is RectTransform rect)
            {
                return rect.position;
            }

            var camera = Camera.main;
            // With no main camera a world object is tapped at (0, 0).
            return camera != null ? (Vector2)camera.WorldToScreenPoint(go.transform.position) : Vector2.zero;
        }

        private static string Path(GameObject go)
        {
            var path = go.name;
            for (var t = go.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }

            return path;
        }
    }
}
