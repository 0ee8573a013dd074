using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{
	/// <summary>
	/// A user's avatar walking in a city (a friend visiting, the player in a friend's city, the
	/// player's own figure in panels). Its behaviour is a state machine of VisitorStates; this
	/// component holds what the states share: the model, the loaded character (modelObject and
	/// its animator), the building it stands at and walks to, the balloons it flies in with and
	/// the capsule it may hold. Create makes one and loads its character from the asset bundles;
	/// without art the character is a blank object.
	/// </summary>
	public class Visitor : MonoBehaviour, ITapHandler
	{
		private static Logger logger = new Logger("grid.visitor");

		/// <summary>
		/// Where on the character a held gift is attached (the bone path under the model).
		/// </summary>
		public const string GiftAttachPath = "Model/root/hand_R";

		private const string MODEL_DIRECTORY = "MapCharacter";

		private GameObject m_modelObject;
		private Animator m_animator;
		private TextMesh m_nameText;
		private VisitorBalloon m_balloon;
		private List<AssetHolder> m_holders = new List<AssetHolder>();
		private Dictionary<string, STuple<Vector3, Quaternion>> m_defaultPose = new Dictionary<string, STuple<Vector3, Quaternion>>();

		/// <summary>
		/// Called when the visitor is tapped (a state sets it while it takes taps).
		/// </summary>
		public Action OnTap;

		/// <summary>
		/// Raised once the character has been loaded.
		/// </summary>
		public event Action OnCompleteLoad = () => { };

		public VisitorModel model { get; set; }

		public GameObject modelObject { get { return m_modelObject; } }

		public Animator animator { get { return m_animator; } }

		public StateManager<Visitor> stateManager { get { return this.State(); } }

		public VisitorState currentState { get { return this.GetCurrentState() as VisitorState; } }

		/// <summary>
		/// The visitor can be moved around (it is walking or idle, not busy).
		/// </summary>
		public bool isMovable { get; set; }

		/// <summary>
		/// The building it walks to, and the one it stands at now.
		/// </summary>
		public BuildingModel targetBuildingModel { get; set; }
		public BuildingModel currentBuildingModel { get; set; }

		/// <summary>
		/// The balloons it hangs from while flying in; null until the character has loaded.
		/// </summary>
		public VisitorBalloon balloon { get { return m_balloon; } }

		public VisitorCapsule capsuleObject { get; set; }

		public static Visitor Create(PassportModel passport, Action<Visitor, MultiAssetBundleHolder, bool> callback)
		{
			var def = Def<VisitorDef>.Get(passport.passportId);
			var modelPath = def != null ? def.modelPath : null;
			return Create(modelPath, VisitorDef.texPath(passport.variationNum), callback);
		}

		/// <summary>
		/// Makes a visitor and starts loading its character (modelPath in the character bundles,
		/// coloured with the texture texName). callback gets the visitor, the bundle and whether
		/// loading failed; a visitor whose character failed is still usable, with a blank
		/// character. A timeout above 0 is handed to the asset loader for the load.
		/// </summary>
		public static Visitor Create(string modelPath, string texName, Action<Visitor, MultiAssetBundleHolder, bool> callback, int timeout = 0)
		{
			var visitor = new GameObject("Visitor").AddComponent<Visitor>();
			visitor.isMovable = true;
			if (string.IsNullOrEmpty(modelPath) || SingletonBehaviour<AssetLoader>.Instance == null)
			{
				visitor.OnLoad(null, texName, callback);
				return visitor;
			}
			var location = AssetLocation.MultiPrefabBundle(MODEL_DIRECTORY, modelPath);
			SingletonBehaviour<AssetLoader>.Instance.LoadAsset(location, holder =>
			{
				if (!visitor)
				{
					return;
				}
				visitor.OnLoad(holder as MultiAssetBundleHolder, texName, callback);
			}, timeout: timeout);
			return visitor;
		}

		private void OnLoad(MultiAssetBundleHolder holder, string texName, Action<Visitor, MultiAssetBundleHolder, bool> callback)
		{
			var prefab = holder != null ? holder.asset as GameObject : null;
			var hasError = prefab == null;
			if (hasError)
			{
				logger.Error("visitor model not loaded");
				m_modelObject = new GameObject("Model");
			}
			else
			{
				holder.Acquire("visitor");
				m_holders.Add(holder);
				m_modelObject = (GameObject)Instantiate(prefab);
				var texture = holder.LoadAsset<Texture2D>(texName);
				if (texture != null)
				{
					foreach (var renderer in m_modelObject.GetComponentsInChildren<Renderer>(true))
					{
						renderer.material.mainTexture = texture;
					}
				}
			}
			m_modelObject.transform.parent = transform;
			m_modelObject.transform.localPosition = Vector3.zero;
			m_modelObject.transform.localRotation = Quaternion.identity;
			m_animator = m_modelObject.GetComponent<Animator>() ?? m_modelObject.AddComponent<Animator>();
			RecordDefaultPose(m_modelObject.transform, "");

			var nameObject = new GameObject("Name");
			nameObject.transform.parent = transform;
			nameObject.transform.localPosition = Vector3.zero;
			m_nameText = nameObject.AddComponent<TextMesh>();
			nameObject.SetActive(false);

			var balloonObject = new GameObject("Balloon");
			balloonObject.transform.parent = transform;
			balloonObject.transform.localPosition = Vector3.zero;
			m_balloon = balloonObject.AddComponent<VisitorBalloon>();

			OnCompleteLoad();
			if (callback != null)
			{
				callback(this, holder, hasError);
			}
		}

		private void RecordDefaultPose(Transform t, string path)
		{
			m_defaultPose[path] = STuple.Create(t.localPosition, t.localRotation);
			foreach (Transform child in t)
			{
				RecordDefaultPose(child, path + "/" + child.name);
			}
		}

		/// <summary>
		/// Puts the bones of a copy of the character (the hierarchy the skin belongs to, whose
		/// root is the copy) back in the pose the character was loaded in.
		/// </summary>
		public void LoadModelDefaultBones(SkinnedMeshRenderer skin)
		{
			ApplyDefaultPose(skin.transform.root, "");
		}

		private void ApplyDefaultPose(Transform t, string path)
		{
			STuple<Vector3, Quaternion> pose;
			if (m_defaultPose.TryGetValue(path, out pose))
			{
				t.localPosition = pose.first;
				t.localRotation = pose.second;
			}
			foreach (Transform child in t)
			{
				ApplyDefaultPose(child, path + "/" + child.name);
			}
		}

		/// <summary>
		/// The bundles the visitor's character uses.
		/// </summary>
		public IEnumerable<AssetHolder> GetHolders()
		{
			return m_holders;
		}

		public void SetActiveNameText(bool active)
		{
			if (m_nameText == null)
			{
				return;
			}
			if (model != null)
			{
				m_nameText.text = model.name;
			}
			m_nameText.gameObject.SetActive(active);
		}

		/// <summary>
		/// Loads an object from the bundles (name in directory pathKey) and attaches it to the
		/// character at attachPath (the character itself when the path is not found).
		/// </summary>
		public void AddAttachment(string pathKey, string name, string attachPath, Action<GameObject> callback)
		{
			Action<GameObject> attach = (prefab) =>
			{
				if (!this || m_modelObject == null)
				{
					return;
				}
				var obj = prefab != null ? (GameObject)Instantiate(prefab) : new GameObject(name);
				var parent = FindPath(attachPath) ?? m_modelObject.transform;
				obj.transform.parent = parent;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				callback(obj);
			};
			if (SingletonBehaviour<AssetLoader>.Instance == null)
			{
				attach(null);
				return;
			}
			SingletonBehaviour<AssetLoader>.Instance.LoadAsset(AssetLocation.PrefabBundle(pathKey, name), holder =>
			{
				var prefab = holder != null ? holder.asset as GameObject : null;
				if (prefab != null)
				{
					holder.Acquire("visitor");
					m_holders.Add(holder);
				}
				attach(prefab);
			});
		}

		private Transform FindPath(string path)
		{
			var t = m_modelObject.transform;
			foreach (var name in path.Split('/').Skip(1))
			{
				t = t.Find(name);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		/// <summary>
		/// Drops the capsule it holds.
		/// </summary>
		public void ClearCapsule()
		{
			if (capsuleObject != null)
			{
				Destroy(capsuleObject.gameObject);
				capsuleObject = null;
			}
		}

		/// <summary>
		/// Sends the visitor to help at a building in trouble.
		/// </summary>
		public void RescuePanic(BuildingModel building)
		{
			targetBuildingModel = building;
			stateManager.Enter<VisitorHelpPanic>();
		}

		public bool RespondTo()
		{
			return gameObject.activeInHierarchy && m_modelObject != null && m_modelObject.activeInHierarchy;
		}

		private void OnDestroy()
		{
			foreach (var holder in m_holders)
			{
				holder.Release("visitor");
			}
			m_holders.Clear();
		}
	}
}
