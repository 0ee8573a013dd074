using UnityEngine;

namespace President.TalkChara
{
	/// <summary>
	/// A talking character (tutorial, talk panel, login slot, level up), made from the prefab
	/// "TalkCharacters/&lt;path&gt;". Its body is the model under motionAnimator, which plays the
	/// body motions and, on a layer of its own, the facial expressions; the first Animator of the
	/// prefab fades the whole character in and out. Position, scale and direction move the body,
	/// so the character's own transform can be placed freely by its holder.
	/// </summary>
	public class Character : MonoBehaviour
	{
		private const string RESOURCE_DIRECTORY = "TalkCharacters/";

		[SerializeField]
		private Animator m_motionAnimator;

		private float m_scale = 1f;
		private bool m_isRight;

		/// <summary>
		/// Makes a character from its prefab; null when there is no such prefab.
		/// </summary>
		public static Character Load(string path)
		{
			var asset = Resources.Load(RESOURCE_DIRECTORY + path);
			if (asset == null)
			{
				return null;
			}
			var go = Instantiate(asset) as GameObject;
			return go != null ? go.GetComponent<Character>() : null;
		}

		/// <summary>
		/// The Animator of the body. Unless set on the prefab it is the body's own, the one after
		/// the fade Animator (or the only one).
		/// </summary>
		public Animator motionAnimator
		{
			get
			{
				if (m_motionAnimator == null)
				{
					var animators = GetComponentsInChildren<Animator>(true);
					if (animators.Length > 0)
					{
						m_motionAnimator = animators[animators.Length > 1 ? 1 : 0];
					}
				}
				return m_motionAnimator;
			}
		}

		private Transform body
		{
			get
			{
				var animator = motionAnimator;
				return animator != null ? animator.transform : transform;
			}
		}

		/// <summary>
		/// Places the body. Inside an ITalkCharacterContainer x runs from its left edge (-1) to
		/// its right edge (1); elsewhere x and y are local to the character.
		/// </summary>
		public void SetPosition(Vector2 position)
		{
			var target = body;
			var container = FindContainer();
			if (container != null && target != transform)
			{
				float left = container.GetLeftEdge();
				float right = container.GetRightEdge();
				var world = target.position;
				world.x = Mathf.Lerp(left, right, (position.x + 1f) / 2f);
				target.position = world;
				var local = target.localPosition;
				local.y = position.y;
				target.localPosition = local;
			}
			else if (target != transform)
			{
				target.localPosition = new Vector3(position.x, position.y, target.localPosition.z);
			}
		}

		public void SetScale(float scale)
		{
			m_scale = scale;
			ApplyScale();
		}

		/// <summary>
		/// A character on the right is mirrored so that it looks to the left.
		/// </summary>
		public void SetDirection(bool isRight)
		{
			m_isRight = isRight;
			ApplyScale();
		}

		/// <summary>
		/// The index of the motion Animator's layer of this name (e.g. "Expression", "Speak"), or
		/// null when it has none.
		/// </summary>
		public int? GetAnimationLayerIndex(string layerName)
		{
			var animator = motionAnimator;
			if (animator == null)
			{
				return null;
			}
			for (int i = 0; i < animator.layerCount; i++)
			{
				if (animator.GetLayerName(i) == layerName)
				{
					return i;
				}
			}
			return null;
		}

		/// <summary>
		/// Plays the voice clip of this key through the SoundManager.
		/// </summary>
		public void PlayVoice(string key)
		{
			SoundManager.I.PlaySE(key, -1f, 0f, false);
		}

		private void ApplyScale()
		{
			var target = body;
			if (target == transform)
			{
				return;
			}
			target.localScale = new Vector3(m_isRight ? -m_scale : m_scale, m_scale, m_scale);
		}

		private ITalkCharacterContainer FindContainer()
		{
			for (var t = transform.parent; t != null; t = t.parent)
			{
				foreach (var component in t.GetComponents<MonoBehaviour>())
				{
					var container = component as ITalkCharacterContainer;
					if (container != null)
					{
						return container;
					}
				}
			}
			return null;
		}
	}
}
