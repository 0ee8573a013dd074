// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An animator controller asset; it holds no states.</summary>
	public class RuntimeAnimatorController : Object
	{
	}

	/// <summary>The state an Animator layer is in.</summary>
	public struct AnimatorStateInfo
	{
		internal string m_name;
		internal float m_normalizedTime;

		public bool IsName(string name)
		{
			return m_name != null && (m_name == name || m_name.EndsWith("." + name));
		}

		/// <summary>Time in the state in state lengths; every state lasts one second here.</summary>
		public float normalizedTime { get { return m_normalizedTime; } }
	}

	/// <summary>
	/// Plays no animation. Keeps its parameters, and the state each layer was last sent to with
	/// Play or CrossFade; time in a state runs with Time.time and speed (a state lasts one second).
	/// </summary>
	public sealed class Animator : Behaviour
	{
		[SerializeField] RuntimeAnimatorController m_Controller;
		[SerializeField] float m_Speed = 1f;
		readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
		readonly Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();
		readonly Dictionary<int, string> m_states = new Dictionary<int, string>();
		readonly Dictionary<int, float> m_stateTimes = new Dictionary<int, float>();
		float m_timeRead = -1f;

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

		public float speed
		{
			get { return m_Speed; }
			set { Advance(); m_Speed = value; }
		}

		public int layerCount { get { return 1; } }

		public string GetLayerName(int layerIndex)
		{
			return layerIndex == 0 ? "Base Layer" : null;
		}

		public void SetLayerWeight(int layerIndex, float weight) { m_layerWeights[layerIndex] = weight; }
		public void SetBool(string name, bool value) { m_parameters[name] = value; }
		public void SetInteger(string name, int value) { m_parameters[name] = value; }
		public void SetFloat(string name, float value) { m_parameters[name] = value; }
		public void SetTrigger(string name) { m_parameters[name] = true; }
		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

		public void Play(string stateName, int layer, float normalizedTime)
		{
			Advance();
			int l = layer < 0 ? 0 : layer;
			m_states[l] = stateName;
			m_stateTimes[l] = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
		}

		public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, 0f); }
		void Advance()
		{
			float now = Time.time;
			if (m_timeRead >= 0f && now > m_timeRead) {
				float dt = (now - m_timeRead) * m_Speed;
				foreach (var l in new List<int>(m_stateTimes.Keys)) m_stateTimes[l] += dt;
			}
			m_timeRead = now;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Advance();
			string name;
			float time;
			m_states.TryGetValue(layerIndex, out name);
			m_stateTimes.TryGetValue(layerIndex, out time);
			return new AnimatorStateInfo { m_name = name, m_normalizedTime = time };
		}
	}

	/// <summary>A legacy animation clip; it holds no curves.</summary>
	public sealed class AnimationClip : Object
	{
		[SerializeField] float m_Length;

		public float length { get { return m_Length; } set { m_Length = value; } }
	}

	/// <summary>Play state of one clip in an Animation.</summary>
	public sealed class AnimationState
	{
		internal AnimationClip m_clip;
		internal float m_startTime;

		internal float length { get { return m_clip.length; } }

		/// <summary>Seconds into the clip.</summary>
		public float time
		{
			get { return Time.time - m_startTime; }
			set { m_startTime = Time.time - value; }
		}
	}

	/// <summary>
	/// Legacy animation: plays nothing, but a played clip counts as playing until its length has passed.
	/// </summary>
	public sealed class Animation : Behaviour
	{
		[SerializeField] AnimationClip m_Animation;
		[SerializeField] internal List<AnimationClip> m_Animations = new List<AnimationClip>();
		readonly Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		AnimationState m_playing;

		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (m_states.TryGetValue(name, out state)) return state;
				AnimationClip found = null;
				if (m_Animation != null && m_Animation.name == name) found = m_Animation;
				foreach (var c in m_Animations) {
					if (found == null && c != null && c.name == name) found = c;
				}
				if (found == null) return null;
				state = new AnimationState { m_clip = found, m_startTime = float.NegativeInfinity };
				m_states[name] = state;
				return state;
			}
		}

		public bool Play()
		{
			return m_Animation != null && Play(m_Animation.name);
		}

		public bool Play(string animation)
		{
			var state = this[animation];
			if (state == null) return false;
			state.m_startTime = Time.time;
			m_playing = state;
			return true;
		}

		public void Stop()
		{
			m_playing = null;
		}

		public bool isPlaying
		{
			get { return m_playing != null && m_playing.time < m_playing.length; }
		}

	}
}
