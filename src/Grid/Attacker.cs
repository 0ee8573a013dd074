/*
 * Shows one attacker on the grid. Initialize subscribes to the model's events and loads the
 * character prefab asynchronously, then parents it under this object once it loads. After that,
 * model events become state changes through TryEnter, attack sounds and effects, HP bar updates
 * and a timed damage effect. Animations requested before the prefab exists are kept and played
 * when it arrives. Remove unsubscribes and enters the finish state, and Destroy disposes the asset
 * request and destroys the object.
 */
#define ERROR_LOG_ENABLED

using UnityEngine;
using System.Collections;
using President.Models;
using President.Models.Defs;

namespace President.Grid
{
	/// <summary>
	/// 配置時にインスタンス化されて、AttackerModelが作られる
	/// </summary>
	public partial class Attacker : MonoBehaviour
	{
		private static readonly Logger Logger = new Logger("attacker");

		public GameObject m_modelObject { get; private set; }
		/// <summary>
		/// Looked up from the loaded prefab on every access. It is null until the prefab has been
		/// instantiated.
		/// </summary>
		public Animator animator
		{
			get
			{ 
				if(m_modelObject != null)
					return m_modelObject.GetComponent<Animator>();
				return null;
			}
		}
		[SerializeField]
		public HitPointBar m_hpBar;
		/// <summary>
		/// Last animation passed to Animate while there was no animator. InitAttackerModel plays it
		/// once the prefab is attached.
		/// </summary>
		private string m_scheduledAnimation;

		private AssetRequester assetRequester
		{
			get
			{
				return m_assetRequester;
			}
			// Assigning a new requester disposes the previous one, so this component holds at most
			// one load request.
			set
			{
				if(m_assetRequester != null)
					m_assetRequester.Dispose();
				m_assetRequester = value;
			}
		}
		private AssetRequester m_assetRequester;

		public AttackerModel model { get { return m_model; } }
		private AttackerModel m_model;

		private GameObject m_damageEffect;

		public AttackerDef def { get { return m_model.def; } }
		public AttackerLevelDef levelDef { get { return m_model.levelDef; } }
		public Def<ItemDef>.Ref itemDef
		{
			get
			{
				// Only pseudo attackers carry an item, so any other model yields null.
				var pseudo = model as PseudoAttackerModel;
				return pseudo != null ? pseudo.item.Reference : null;
			}
		}
		public GameObject damageEffect { get { return m_damageEffect; } }

		private float m_rotation;
		public float rotation
		{
			get { return m_rotation; }
			set
			{
				m_rotation = value;
				if(m_modelObject)
				{
					// Rotation is rebuilt from identity each time: a -30° tilt about X, then 45°
					// plus the requested angle about Y. Setting 0 therefore gives a 45° yaw.
					m_modelObject.transform.localRotation = Quaternion.identity;
					m_modelObject.transform.Rotate(-30, 0, 0);
					m_modelObject.transform.Rotate(0, 45 + value, 0);
				}
			}
		}

		public Vector2 currentGridPos
		{ 
			get { return model.gridPos; }
			set { model.gridPos = value; }
		}

		public AttackerAbility ability { get { return levelDef.ability; } }

		public BuildingModel targetBuilding { get { return m_model.GetTargetBuilding(Session.current.buildings); } }
		public Vector2 targetGridPos { get { return m_model.GetTargetGridPos(Session.current); } }

		[SerializeField]
		private AttackerState[] states;
		private void Awake()
		{
			// Every configured state starts disabled, so none runs before one is entered.
			for(var i = 0; i < states.Length; i++) if(states[i] != null) states[i].enabled = false;
		}

		#region public

		public void Initialize(AttackerModel attacker, UserModel user, System.Action<bool> onComplete)
		{
			m_model = attacker;
			// Must be balanced by the unsubscribe in UpdateModel or Remove, or the old model keeps
			// calling this component.
			m_model.OnEvent += HandleEvent;
		
			// ゲームオブジェクトの作成
			var location = AssetLocation.PrefabBundle("MapCharacter", def.filePath);
			this.assetRequester = new AssetRequester(0);
			this.assetRequester.OnUpdateHolder += (holder) =>
			{
				if(holder.asset == null)
				{
					Logger.Error("AssetBundle is not found");
					onComplete.SafeInvoke(false);
					return;
				}
				UnityEngine.Object prefab = holder.asset;
				var chara = (GameObject)Instantiate(prefab);
				// Parks the object at x = -10000, off the visible grid, as soon as the prefab is
				// spawned.
				transform.position = new Vector3(-10000, 0, 0);
				InitAttackerModel(chara);
				onComplete.SafeInvoke(true);
			};
			// The handler is attached before the location is assigned, so it is already in place
			// when the request reports its holder.
			this.assetRequester.asset = location;
		}

		/// <summary>
		/// 新しいAttackerModelを使用する
		/// </summary>
		public void UpdateModel(AttackerModel attacker)
		{
			if(m_model != null)
				m_model.OnEvent -= HandleEvent;
			m_model = attacker;
			m_model.OnEvent += HandleEvent;
		}

		private void InitAttackerModel(GameObject chara)
		{
			this.transform.localScale = Vector3.one;
			m_modelObject = chara;
			m_modelObject.transform.parent = gameObject.transform;
			m_modelObject.transform.localPosition = Vector3.zero;
			m_modelObject.transform.localScale = Vector3.one * def.scale;
			// Faces the model 180° about Y. Assigning rotation later replaces this.
			m_modelObject.transform.localRotation = Quaternion.AngleAxis(180, Vector3.up);

			if(!string.IsNullOrEmpty(m_scheduledAnimation))
				animator.Play(m_scheduledAnimation);

			Singleton<AttackerController>.I.SetAttackerMaterial(m_modelObject);
		}
		/// <summary>
		/// 作成直後なら出現する
		/// </summary>
		public void Appear()
		{
			this.TryEnter<AttackerAppear>(null);
		}
		public void Hold(Vector2 pos)
		{
			currentGridPos = pos;
			this.TryEnter<AttackerHold>(null);
		}
		#endregion

		#region hpbar

		private void UpdateHpBar()
		{
			// The bar shows current hp against the level's maximum hp, coloured differently for
			// defenders.
			m_hpBar.Color = m_model.IsDefender ? new Color(240, 181, 0) : new Color(0, 166, 255);
			m_hpBar.Current = m_model.hp;
			m_hpBar.Total = m_model.levelDef.hp;
			m_hpBar.UpdateProgress();
		}
		#endregion
		#region damage effect


		private void ShowDamageEffect()
		{
			// The effect child is found by name once and cached. If it is missing, the search runs
			// again on the next hit.
			if(!m_damageEffect && m_modelObject)
			{
				var name = m_model.def.attackDamageObjectName;
				var search = m_modelObject.transform.Find(name);
				m_damageEffect = search != null ? search.gameObject : null;
			}
			
			if(m_damageEffect)
			{
				m_damageEffect.SetActive(true);
				// Hidden again after two seconds. Each hit schedules its own hide.
				UnityUtils.InvokeAfterSeconds(this, 2f, () => m_damageEffect.SetActive(false));
			}
		}
		#endregion
		#region destroy

		public void Remove()
		{
			m_model.OnEvent -= HandleEvent;
			// The finish state is entered with the model's delay.
			this.TryEnter<AttackerFinish>((s) => s.SetDelay(model.delay));
		}

		public void Destroy(bool immediate = false)
		{
			if(m_assetRequester != null)
				m_assetRequester.Dispose();
			// Without immediate, the object is removed 1.5 seconds later.
			if(immediate)
				GameObject.Destroy(gameObject);
			else
				GameObject.Destroy(gameObject, 1.5f);
		}
		#endregion
		#region attacking

		public void Attack()
		{
			this.TryEnter<AttackerAttack>(null);
			PlayAttackEffect(false);
		}
		public void PlayAttackEffect(bool critical, System.Collections.Generic.IEnumerable<BuildingModel> buildings = null)
		{
			// A critical hit uses its own sound when one is defined, otherwise the normal attack
			// sound. The sound is skipped while it is already playing, so overlapping attacks
			// don't stack it.
			var soundFile = critical&&def.criticalAttackSoundFile!=null ? def.criticalAttackSoundFile : def.attackSoundFile;
			if(!Singleton<SoundManager>.I.CheckPlay(soundFile))
				Singleton<SoundManager>.I.PlaySE(soundFile);

			// Building effects are shown only when the event supplied buildings. Attack and
			// ATTACK_DEFENDER pass none.
			if(buildings != null)
				foreach(var b in buildings)
					ability.ShowAttackEffect(b);
		}
		#endregion

		#region Animation操作系(State用)
		public void Animate(string anim)
		{
			// With an animator, crossfades over a normalized duration of 0.5. Without one, the
			// name is stored for InitAttackerModel.
			if(animator)
				animator.CrossFade(anim, 0.5f);
			else
				m_scheduledAnimation = anim;
		}
		#endregion

		private void HandleEvent(AttackerModel.Event evt)
		{
			// DELETE goes through Remove, which unsubscribes, so this model sends no further
			// events here. Event types not listed do nothing.
			switch(evt.type)
			{
				case AttackerModel.EventType.DELETE:
					Remove();
					break;
				case AttackerModel.EventType.CHANGE_TARGET:
					this.TryEnter<AttackerIdle>(null);
					break;
				case AttackerModel.EventType.CHANGE_TARGET_DEFENDER:
					this.TryEnter<AttackerMoveToDefender>(null);
					break;
				case AttackerModel.EventType.CHANGE_PATH:
					this.TryEnter<AttackerMove>(null);
					break;
				case AttackerModel.EventType.REACH_TARGET:
					this.TryEnter<AttackerAttack>(null);
					break;
				case AttackerModel.EventType.ATTACK_DEFENDER:
					this.TryEnter<AttackerAttack>(null);
					PlayAttackEffect(false);
					break;
				case AttackerModel.EventType.ATTACK:
					// args is cast with as, so a payload of another type becomes null and only the
					// sound plays.
					PlayAttackEffect(false, evt.args as System.Collections.Generic.IEnumerable<BuildingModel>);
					break;
				case AttackerModel.EventType.ATTACK_CRITICAL:
					PlayAttackEffect(true, evt.args as System.Collections.Generic.IEnumerable<BuildingModel>);
					break;
				case AttackerModel.EventType.DAMAGE:
					UpdateHpBar();
					ShowDamageEffect();
					break;
			}
		}
	}
}
