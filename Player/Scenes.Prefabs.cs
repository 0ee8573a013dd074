// Part of the Player: the prefabs the game loads by name and the scene singletons of "game" that
// show effects and alerts, which Unity would read from their prefabs and the scene.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace President.Player
{
	public static partial class Scenes
	{
		/// <summary>
		/// The alert messages AlertLog copies: a text mesh AlertMessage fades out, drawn by the UI
		/// camera.
		/// </summary>
		static void RegisterPrefabs()
		{
			Engine.RegisterPrefab("Player/AlertMessage", go =>
			{
				go.layer = LayerMask.NameToLayer("GameUI");
				go.AddComponent<TextMesh>();
				var helper = Add(go, "TextMeshHelper");
				var message = Add(go, "AlertMessage");
				SetField(message, "textMeshHelper", helper);
			});
			// The confirm of a complete-now (ConfirmBoostBuilding): its background is sized through
			// Foreground, a tk2dSlicedSprite, and its OK and cancel buttons call Ok and Cancel.
			Engine.RegisterPrefab("Panels/ConfirmBoostBuildingPanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "President.Views.PanelConfirmBoostBuilding");
				if (panel == null) return;
				var background = new GameObject("Foreground");
				background.transform.parent = go.transform;
				panel.GetType().GetField("Foreground").SetValue(panel, background.AddComponent<tk2dSlicedSprite>());
				SendsTo(UIButton(go, "OkButton"), go, "Ok", -150);
				SendsTo(UIButton(go, "CancelButton"), go, "Cancel", -250);
				Wire(panel, panel, 0);
				UseUICamera(panel);
			});
			// The development labo's panel: the present button's sprite that its state makes pulse,
			// at the path the state finds it by.
			Engine.RegisterPrefab("Panels/BuildingDevelopmentPanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				Part(go, "Window/Panel/DevelopmentLevel/tabbase/Normal/arrow1/PresentButton").AddComponent<tk2dSprite>();
				Add(go, "President.BasicPanel");
			});
			// The land's direction arrows: the arrow button the panel copies for each direction
			// carries its sprite (flipped or changed by direction) and hands itself to the panel's
			// OnDecideDirection.
			Engine.RegisterPrefab("Panels/ExtendDirectionSelectPanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "President.Views.PanelExtendDirectionSelect");
				if (panel == null) return;
				Wire(panel, panel, 0);
				var arrow = ((Component)panel.GetType().GetField("directionButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel)).gameObject;
				arrow.layer = LayerMask.NameToLayer("GameUI");
				arrow.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
				arrow.AddComponent<tk2dSprite>();
				var sender = arrow.AddComponent<ButtonSender>();
				sender.receiver = go;
				sender.method = "OnDecideDirection";
				UseUICamera(panel);
			});
			// The share panel's screenshot frame lies in its window: the panel hides the frame's
			// parent as it lets the screenshot go.
			Engine.RegisterPrefab("Panels/ShareScreenShotPanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				var panel = Add(go, "President.Views.PanelShareScreenShot");
				if (panel == null) return;
				SetField(panel, "m_baseTexture", Part(go, "Window/baseTexture").AddComponent<tk2dSlicedSprite>());
				Wire(panel, panel, 0);
				UseUICamera(panel);
			});
			// The exchange's panel holds the markers a donation's effect flies to and the points'
			// reward starts from; the effect is a SocialDonateEffect.
			Engine.RegisterPrefab("Panels/SocialPanel", go =>
			{
				Add(go, "President.Binders.BindingContext");
				Add(Part(go, "SOCIAL_DONATE_EFFECT_GOAL"), "President.TransformMarker");
				Add(Part(go, "SOCIAL_EXCHANGE_REWARD"), "President.TransformMarker");
				Add(go, "President.BasicPanel");
			});
			Engine.RegisterPrefab("Effects/ef_social_donate", go => Add(go, "President.SocialDonateEffect"));
			// A staff's cut-in over the UI (StaffInvokeEffectState): its character, shadow and
			// backgrounds draw through renderers, whose material takes the staff's picture and colour.
			Engine.RegisterPrefab("Logo/SpecialistCutIn", go =>
			{
				var cutIn = Add(go, "SpecialistCutIn");
				Wire(cutIn, cutIn, 0);
				foreach (var part in new[] { "character", "shadow", "bg", "waveBg" })
				{
					go.transform.Find(part).gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
				}
			});
			// The drum game's character (the bundle MapCharacter/ of DrumGameActiveSkill's mob): the
			// Animator whose clips DrumGamePanel plays.
			Engine.RegisterPrefab("MapCharacter/" + new President.Models.Skills.DrumGameActiveSkill.BuildingsSkillParam().mob, go => go.AddComponent<Animator>());
			// A sprite's texture bundle (AssetLocation.TextureBundle: the folder a SpriteRepresentation's
			// location names for each type that loads one, the item and staff icons, the staff's picture
			// on it (StaffFull/*)...): a blank texture.
			foreach (SpriteCollectionHolder.Type type in System.Enum.GetValues(typeof(SpriteCollectionHolder.Type)))
			{
				var location = SpriteRepresentation.CreateWith(type, string.Empty).location;
				if (location != null && location.assetType == typeof(Texture2D)) Engine.RegisterResource(location.directory + "/*", () => new Texture2D(1, 1, TextureFormat.ARGB32, false));
			}
			// A building's picture (the bundles BuildingMaterial/*): a BuildingMaterialAsset with a blank
			// texture, which the sprite packer packs as it packs any building's.
			Engine.RegisterResource("BuildingMaterial/*", () =>
			{
				var asset = ScriptableObject.CreateInstance<President.Assets.BuildingMaterialAsset>();
				asset.texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
				return asset;
			});
			// A building's base art (the bundles BuildingBase/*, which the project does not ship): a
			// BuildingBaseAsset with a blank prefab and mesh, from which SpriteController builds its
			// sprite and its collider (off the Grid layer, so taps still find the building's own).
			Engine.RegisterPrefab("Player/BuildingBase", go => go.AddComponent<MeshFilter>());
			Engine.RegisterResource("BuildingBase/*", () =>
			{
				var asset = ScriptableObject.CreateInstance<President.Assets.BuildingBaseAsset>();
				asset.prefab = Resources.Load<MeshFilter>("Player/BuildingBase");
				asset.baseMesh = new Mesh();
				return asset;
			});
			// The rank-up's animations (BuildingAnimationPlayer.Play by name, art the project does not ship): blank, no curves, length 0.
			foreach (var name in new[] { "Promotion1", "Promotion2" })
			{
				Engine.RegisterResource("BuildingAnimations/" + name, () => ScriptableObject.CreateInstance<President.Grid.BuildingAnimation>());
			}
		}

		/// <summary>
		/// The part of a prefab at that path below root, made with the objects on its way.
		/// </summary>
		static GameObject Part(GameObject root, string path)
		{
			var parent = root.transform;
			foreach (var name in path.Split('/'))
			{
				var child = parent.Find(name) ?? new GameObject(name).transform;
				child.parent = parent;
				parent = child;
			}
			return parent.gameObject;
		}

		/// <summary>
		/// The scene singletons of "game" that the code names through Singleton&lt;T&gt;: the alert
		/// log with its message prefabs, and the coin and star effects, whose coins are particle
		/// systems.
		/// </summary>
		static void SceneSingletons(List<GameObject> objects)
		{
			var log = Spawn("AlertLog", "AlertLog");
			var logType = FindType("AlertLog", true);
			var messageType = FindType("AlertMessage", true);
			if (logType != null && messageType != null)
			{
				foreach (var field in new[] { "AlertMessage", "FloatAlertMessage" })
				{
					logType.GetField(field).SetValue(log.GetComponent(logType), Resources.Load("Player/AlertMessage", messageType));
				}
			}
			objects.Add(log);
			var stars = Spawn("ExpStarController", "ExpStarController");
			var coin = FindType("Coin", true);
			var starsType = FindType("ExpStarController", true);
			if (coin != null && starsType != null)
			{
				Wire(stars.GetComponent(starsType), stars.GetComponent(starsType), 0);
				foreach (var c in stars.GetComponentsInChildren(coin, true))
				{
					c.gameObject.AddComponent<ParticleSystem>();
					// The emitter's particles fly to the counter they count into.
					AddWired(c.gameObject, "CoinUI");
				}
				// An item's star takes the item's texture on its sprite's material.
				foreach (var c in stars.GetComponentsInChildren(FindType("GettingItemIcon", true), true))
				{
					((GameObject)c.GetType().GetField("Sprite").GetValue(c)).AddComponent<MeshRenderer>();
				}
			}
			objects.Add(stars);
			objects.Add(Spawn("CollectCoinEffect", "CollectCoinEffect"));
		}
	}
}
