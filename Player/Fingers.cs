// Part of the Player: the touch screen and the keyboard of the device.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

namespace President.Player
{
	/// <summary>
	/// The player's fingers, read as lines from standard input (a file of them can be piped in):
	///   tap NAME     touches the active object of that name (or the end of its hierarchy path,
	///                "Panel/Button") at its point on the screen: pressed one frame, lifted the
	///                next, so the game's raycasts find it as on a phone. It waits for the object
	///                to appear (300 frames and at least 10 s), then 30 frames for it to settle.
	///   tap X Y      touches that point of the screen (pixels from the bottom left).
	///   drag X1 Y1 X2 Y2  touches the first point and moves the finger over DRAG_FRAMES frames
	///                to the second, where it is lifted: the city scrolls with it as on a phone.
	///   pinch D1 D2  touches two fingers D1 pixels apart about the screen's centre and moves them
	///                as drag does until they are D2 apart, where both are lifted: fingers
	///                closing (D2 below D1) zoom the city out, spreading zoom it in.
	///   text STRING  types STRING into the open keyboard and closes it the next frame.
	///   key NAME     presses the key of that KeyCode name for one frame and lifts it the next
	///                ("key Escape" is the Android back key, which the game reads as its back).
	///   wait N       lets N frames pass.
	/// Empty lines and lines starting with # are skipped. One command is applied per frame.
	/// </summary>
	public class Fingers
	{
		const int TAP_WAIT_FRAMES = 300;
		const double TAP_WAIT_SECONDS = 10;
		const int TAP_SETTLE_FRAMES = 30;
		const int DRAG_FRAMES = 10;

		readonly TextReader m_input;
		readonly ConcurrentQueue<string> m_lines = new ConcurrentQueue<string>();
		string m_current;
		int m_waited;
		readonly System.Diagnostics.Stopwatch m_waitClock = new System.Diagnostics.Stopwatch();
		int m_settled;
		int m_waitFrames;
		bool m_lift;
		bool m_lifted;
		KeyCode? m_key;
		string m_typed;
		Vector2 m_point;
		Vector2 m_dragFrom;
		Vector2 m_dragTo;
		int m_dragFrame;
		bool m_pinch;

		public Fingers(TextReader input)
		{
			m_input = input;
		}

		public void Start()
		{
			// A new hand begins with its fingers lifted and no key held, whatever a hand before it
			// in the same process left down (tests play many).
			Input.SetTouches();
			Input.SetMouse(Input.mousePosition, false);
			Input.SetKey(KeyCode.Escape, false);
			var thread = new Thread(Read) { IsBackground = true, Name = "fingers" };
			thread.Start();
		}

		void Read()
		{
			try
			{
				string line;
				while ((line = m_input.ReadLine()) != null)
				{
					m_lines.Enqueue(line);
				}
			}
			catch (IOException)
			{
			}
		}

		/// <summary>
		/// Called before each frame.
		/// </summary>
		public void Apply()
		{
			if (m_lift)
			{
				Input.SetTouches(Touches(Touch(TouchPhase.Ended)));
				Input.SetMouse(m_point, false);
				m_lift = false;
				m_lifted = true;
				return;
			}
			if (m_lifted)
			{
				Input.SetTouches();
				m_lifted = false;
				m_pinch = false;
			}
			if (m_dragFrame > 0)
			{
				// The finger moves a step a frame, each touch with its move since the last.
				var last = m_point;
				m_point = Vector2.Lerp(m_dragFrom, m_dragTo, (float)m_dragFrame / DRAG_FRAMES);
				var moved = Touch(TouchPhase.Moved);
				moved.deltaPosition = m_point - last;
				Input.SetTouches(Touches(moved));
				Input.SetMouse(m_point, true);
				m_lift = m_dragFrame++ == DRAG_FRAMES;
				if (m_lift) m_dragFrame = 0;
				return;
			}
			if (m_key.HasValue)
			{
				Input.SetKey(m_key.Value, false);
				m_key = null;
				return;
			}
			if (m_typed != null)
			{
				Input.SetKeyboard(m_typed, true, false);
				m_typed = null;
				return;
			}
			if (m_waitFrames > 0)
			{
				m_waitFrames--;
				return;
			}
			if (m_current == null)
			{
				if (!m_lines.TryDequeue(out m_current)) return;
				m_waited = 0;
				m_current = m_current.Trim();
				if (m_current.Length == 0 || m_current.StartsWith("#"))
				{
					m_current = null;
					return;
				}
			}

			var line = m_current;
			var space = line.IndexOf(' ');
			var verb = space < 0 ? line : line.Substring(0, space);
			var rest = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
			switch (verb)
			{
				case "tap":
					Tap(rest);
					return;
				case "drag":
				case "pinch":
					Drag(rest, verb == "pinch");
					break;
				case "text":
					Input.SetKeyboard(rest, false, false);
					m_typed = rest;
					Console.WriteLine("text \"{0}\"", rest);
					break;
				case "key":
					KeyCode key;
					if (Enum.TryParse(rest, out key))
					{
						Input.SetKey(key, true);
						m_key = key;
						Console.WriteLine("key {0}", key);
					}
					else Console.WriteLine("key: no such key: {0}", rest);
					break;
				case "wait":
					int frames;
					if (int.TryParse(rest, out frames)) m_waitFrames = frames;
					else Console.WriteLine("wait: not a number of frames: {0}", rest);
					break;
				default:
					Console.WriteLine("unknown command: {0}", line);
					break;
			}
			m_current = null;
		}

		void Tap(string name)
		{
			// "tap X Y" touches that point of the screen: the city's ground, which has no name.
			var xy = name.Split(' ');
			float x, y;
			if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
			{
				m_current = null;
				m_point = new Vector2(x, y);
				Input.SetTouches(Touch(TouchPhase.Began));
				Input.SetMouse(m_point, true);
				m_lift = true;
				Console.WriteLine("tap at ({0:0}, {1:0})", x, y);
				return;
			}
			var target = Find(name);
			if (target == null)
			{
				// The frames may run faster than the game loads what it shows: the wait is at least
				// as long in seconds.
				if (m_waited++ == 0) m_waitClock.Restart();
				if (m_waited >= TAP_WAIT_FRAMES && m_waitClock.Elapsed.TotalSeconds >= TAP_WAIT_SECONDS)
				{
					Console.WriteLine("tap {0}: no such object on the screen", name);
					m_current = null;
				}
				return;
			}
			// The object is touched once it has settled: a panel ignores touches while it animates in.
			if (m_settled++ < TAP_SETTLE_FRAMES) return;
			m_settled = 0;
			m_current = null;

			var camera = CameraOf(target);
			if (camera == null)
			{
				Console.WriteLine("tap {0}: no camera sees it", name);
				return;
			}
			var p = camera.WorldToScreenPoint(target.transform.position);
			m_point = new Vector2(p.x, p.y);
			// A phone gives the touch, and the mouse that Unity simulates from it.
			Input.SetTouches(Touch(TouchPhase.Began));
			Input.SetMouse(m_point, true);
			m_lift = true;
			Console.WriteLine("tap {0} at ({1:0}, {2:0}){3}", name, m_point.x, m_point.y, OnScreen(camera, target) ? "" : ", off the screen");
		}

		void Drag(string points, bool pinch)
		{
			var xy = points.Split(' ').Select(x =>
			{
				float v;
				return float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : (float?)null;
			}).ToArray();
			if (xy.Length != (pinch ? 2 : 4) || xy.Contains(null))
			{
				Console.WriteLine(pinch ? "pinch: not two distances: {0}" : "drag: not two points: {0}", points);
				return;
			}
			// A pinch's first finger moves along the screen's middle line, left of its centre.
			var centre = new Vector2(Screen.width, Screen.height) / 2;
			m_pinch = pinch;
			m_dragFrom = m_point = pinch ? centre - new Vector2(xy[0].Value / 2, 0) : new Vector2(xy[0].Value, xy[1].Value);
			m_dragTo = pinch ? centre - new Vector2(xy[1].Value / 2, 0) : new Vector2(xy[2].Value, xy[3].Value);
			m_dragFrame = 1;
			Input.SetTouches(Touches(Touch(TouchPhase.Began)));
			Input.SetMouse(m_point, true);
			if (pinch) Console.WriteLine("pinch from {0:0} to {1:0} px apart", xy[0], xy[1]);
			else Console.WriteLine("drag from ({0:0}, {1:0}) to ({2:0}, {3:0})", m_dragFrom.x, m_dragFrom.y, m_dragTo.x, m_dragTo.y);
		}

		/// <summary>
		/// The first finger's touch, and in a pinch the second finger's, mirrored about the screen's centre.
		/// </summary>
		UnityEngine.Touch[] Touches(UnityEngine.Touch first)
		{
			var second = first;
			second.fingerId = 1;
			second.position = new Vector2(Screen.width, Screen.height) - first.position;
			second.deltaPosition = -first.deltaPosition;
			return m_pinch ? new[] { first, second } : new[] { first };
		}

		UnityEngine.Touch Touch(TouchPhase phase)
		{
			return new UnityEngine.Touch { fingerId = 0, position = m_point, phase = phase, tapCount = 1 };
		}

		/// <summary>
		/// The object of that name, one on the screen before one off it (a panel hidden for another
		/// keeps its buttons, off the screen).
		/// </summary>
		static GameObject Find(string name)
		{
			var path = name.Split('/');
			var found = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(go => Matches(go.transform, path)).ToList();
			return found.FirstOrDefault(go => OnScreen(CameraOf(go), go)) ?? found.FirstOrDefault();
		}

		static bool OnScreen(Camera camera, GameObject go)
		{
			var p = camera == null ? Vector3.zero : camera.WorldToScreenPoint(go.transform.position);
			return camera != null && p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height;
		}

		static bool Matches(Transform t, string[] path)
		{
			for (int i = path.Length - 1; i >= 0; i--)
			{
				if (t == null || t.name != path[i]) return false;
				t = t.parent;
			}
			return true;
		}

		/// <summary>
		/// The topmost enabled camera that draws the object's layer (the main camera first among
		/// equals), else the main camera.
		/// </summary>
		static Camera CameraOf(GameObject go)
		{
			var cameras = UnityEngine.Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>()
				.Where(c => c.enabled && (c.cullingMask & (1 << go.layer)) != 0)
				.OrderByDescending(c => c.depth).ThenByDescending(c => c == Camera.main);
			return cameras.FirstOrDefault() ?? Camera.main;
		}
	}
}
