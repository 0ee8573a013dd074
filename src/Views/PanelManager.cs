using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Binders;
using President.Grid;
using President.ViewModels;

namespace President.Views
{
	/// <summary>
	/// Opens panels by prefab name ("Panels/&lt;name&gt;"), binds their view model and keeps the
	/// list of panels on screen. The marker attributes a panel type carries decide what else
	/// happens while it is shown: the grid input and the GameUI are locked unless the type says
	/// DontLockGridInput / DontLockGameUI, UnselectGrid clears the grid selection, HideOthers hides
	/// the other panels until it closes, and IgnoreWhenNotReady drops the request while the
	/// manager is locked.
	/// </summary>
	public class PanelManager : SingletonBehaviour<PanelManager>, ILockable
	{
		private static Logger logger = new Logger("ui.panel_manager");

		/// <summary>
		/// Deepest level of blank children made for a placeholder prefab's serialized fields.
		/// </summary>
		private const int PLACEHOLDER_DEPTH = 2;

		private Locker m_globalLock = new Locker().SetLabel("PanelManager.GlobalLock");
		private Locker m_locker = new Locker().SetLabel("PanelManager");
		private List<Panel> m_panels = new List<Panel>();
		private Transform m_frontmostRoot;

		/// <summary>
		/// Raised when a panel is opened (it shows on the next frame) and when a panel has been
		/// discarded.
		/// </summary>
		public event Action<Panel> OnPanelShow = (p) => { };
		public event Action<Panel> OnPanelHide = (p) => { };

		/// <summary>
		/// Held while any panel animates; PanelBase ignores touches while it is locked.
		/// </summary>
		public Locker GlobalLock { get { return m_globalLock; } }

		/// <summary>
		/// Held while the city is not ready to take panels (see IgnoreWhenNotReady).
		/// </summary>
		public Locker locker { get { return m_locker; } }

		public bool isReady { get { return !m_locker.isLocked; } }

		/// <summary>
		/// Set while a full-screen effect wants the grid blurred whatever panels are shown.
		/// </summary>
		public bool IsForcedBlur { get; set; }

		public bool NeedBlur
		{
			get { return IsForcedBlur || showingPanels.Any(p => p.needBlur); }
		}

		/// <summary>
		/// True while any panel is on screen and not closing.
		/// </summary>
		public bool IsShowing
		{
			get { return showingPanels.Any(); }
		}

		private IEnumerable<Panel> showingPanels
		{
			get { return m_panels.Where(p => p != null && p.isAvailable); }
		}

		public void Lock()
		{
			m_locker.Lock();
		}

		public void Unlock()
		{
			m_locker.Unlock();
		}

		public T Show<T>(string name, ViewModel viewModel = null, Panel.Layer layer = Panel.Layer.NORMAL) where T : Panel
		{
			return Show<T>(name, viewModel, null, layer);
		}

		public T Show<T>(string name, Action<T> initializer, Panel.Layer layer = Panel.Layer.NORMAL) where T : Panel
		{
			return Show<T>(name, null, initializer, layer);
		}

		private T Show<T>(string name, ViewModel viewModel, Action<T> initializer, Panel.Layer layer) where T : Panel
		{
			var panel = Create<T>(name, layer);
			if (viewModel != null)
			{
				var context = panel.GetComponent<BindingContext>() ?? panel.gameObject.AddComponent<BindingContext>();
				context.SetViewModel(viewModel);
			}
			if (initializer != null)
			{
				initializer(panel);
			}

			var type = panel.GetType();
			if (!isReady && Has<IgnoreWhenNotReadyAttribute>(type))
			{
				// The request is dropped: the panel closes again at once, so its close events still
				// reach the caller.
				logger.Debug("{0} ignored while not ready", name);
				panel.Hide();
				return panel;
			}

			Register(panel, type);
			OnPanelShow(panel);
			StartCoroutine(ShowNextFrame(panel));
			return panel;
		}

		/// <summary>
		/// The panel shows on the next frame, as one whose prefab has loaded, so PanelShowing
		/// handlers its caller adds after Show run. A panel hidden before then (for good, or for
		/// a HideOthers panel) is not shown.
		/// </summary>
		private IEnumerator ShowNextFrame(Panel panel)
		{
			yield return null;
			if (panel.isAvailable && panel.Status != Panel.PanelStatus.Hideing && panel.Status != Panel.PanelStatus.Hided)
			{
				panel.Show();
			}
		}

		/// <summary>
		/// Returns the panel shown under this prefab name, or null.
		/// </summary>
		public Panel GetPanel(string name)
		{
			return showingPanels.LastOrDefault(p => p.name == name)
				?? showingPanels.LastOrDefault(p => p.name.StartsWith(name));
		}

		public bool HasPanel(string name)
		{
			return GetPanel(name) != null;
		}

		/// <summary>
		/// Hides the topmost panel shown over basePanel (over everything when basePanel is not
		/// listed). basePanel itself is never hidden. Returns true if a panel was hidden.
		/// </summary>
		public bool HideShowingPanel(Panel basePanel)
		{
			var list = showingPanels.ToList();
			var index = basePanel != null ? list.IndexOf(basePanel) : -1;
			var over = list.Skip(index + 1).Where(p => p != basePanel && p.Status != Panel.PanelStatus.Hideing).ToList();
			if (over.Count == 0)
			{
				return false;
			}
			over.Last().Hide();
			return true;
		}

		private T Create<T>(string name, Panel.Layer layer) where T : Panel
		{
			var prefab = Resources.Load("Panels/" + name) as GameObject;
			GameObject go;
			if (prefab != null)
			{
				go = (GameObject)Instantiate(prefab);
			}
			else
			{
				logger.Error("panel prefab {0} not found", name);
				go = new GameObject();
			}
			go.name = name;

			var panel = go.GetComponent<T>();
			if (panel == null)
			{
				// A placeholder prefab: the panel component, the binding context every panel prefab
				// carries (callers set a view model on it after Show) and blank children for its
				// serialized references are set up while the object is inactive, so the panel's
				// Awake sees them.
				var wasActive = go.activeSelf;
				go.SetActive(false);
				if (go.GetComponent<BindingContext>() == null)
				{
					go.AddComponent<BindingContext>();
				}
				// It holds the panel class its name implies (WebViewRankingPanel: PanelWebViewRanking) where
				// that is a T, else T.
				var named = typeof(T).Assembly.GetTypes().FirstOrDefault(t => t.Name == "Panel" + name.Replace("Panel", string.Empty) && typeof(T).IsAssignableFrom(t));
				panel = named != null ? (T)go.AddComponent(named) : go.AddComponent<T>();
				PlaceholderObjects.Fill(panel, PLACEHOLDER_DEPTH);
				go.SetActive(wasActive);
			}

			panel.layer = layer;
			var root = layer == Panel.Layer.FRONTMOST ? frontmostRoot : transform;
			var localPosition = go.transform.localPosition;
			var localScale = go.transform.localScale;
			go.transform.parent = root;
			go.transform.localPosition = localPosition;
			go.transform.localScale = localScale;
			return panel;
		}

		private Transform frontmostRoot
		{
			get
			{
				if (m_frontmostRoot == null)
				{
					var go = new GameObject("Frontmost");
					go.transform.parent = transform;
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;
					m_frontmostRoot = go.transform;
				}
				return m_frontmostRoot;
			}
		}

		private void Register(Panel panel, Type type)
		{
			m_panels.RemoveAll(p => p == null || !p.isAvailable);
			m_panels.Add(panel);

			var lockers = new List<LockerController>();
			if (!Has<DontLockGridInputAttribute>(type) && SingletonBehaviour<GridInput>.Instance != null)
			{
				lockers.Lock(SingletonBehaviour<GridInput>.Instance);
			}
			if (!Has<DontLockGameUIAttribute>(type) && GameUI.Instance != null && GameUI.Instance != panel)
			{
				lockers.Lock(GameUI.Instance);
			}
			if (Has<UnselectGridAttribute>(type) && SingletonBehaviour<GridInput>.Instance != null)
			{
				SingletonBehaviour<GridInput>.Instance.Unselect();
			}

			var hidden = new List<Panel>();
			if (Has<HideOthersAttribute>(type))
			{
				foreach (var other in showingPanels.Where(p => p != panel && p.Status != Panel.PanelStatus.Hideing).ToList())
				{
					other.HideTemporary();
					hidden.Add(other);
				}
			}

			panel.PanelDiscard += () =>
			{
				lockers.UnlockAll();
				m_panels.Remove(panel);
				// Panels hidden for this one come back once it is gone.
				foreach (var other in hidden)
				{
					if (other != null && other.isAvailable)
					{
						other.Show();
					}
				}
				OnPanelHide(panel);
			};
		}

		private static bool Has<A>(Type type) where A : Attribute
		{
			return type.GetCustomAttributes(typeof(A), true).Length > 0;
		}
	}
}
