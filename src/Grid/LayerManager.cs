using System;
using System.Collections.Generic;
using UnityEngine;

namespace President.Grid
{
	/// <summary>
	/// Names the render layers the city uses and keeps the mode that decides which of them the
	/// grid input hits (mask). Modes set with NormalMode/PlottingMode/... replace the current one;
	/// Push&lt;M&gt;() stacks a mode over it until the matching Pop().
	/// </summary>
	public class LayerManager : SingletonBehaviour<LayerManager>
	{
		public static int GameUI { get { return LayerMask.NameToLayer("GameUI"); } }
		public static int Grid { get { return LayerMask.NameToLayer("Grid"); } }
		public static int Temporary { get { return LayerMask.NameToLayer("Temporary"); } }

		public abstract class Mode
		{
			public abstract int mask { get; }
		}

		/// <summary>
		/// The city: buildings, ground and temporary buildings take input.
		/// </summary>
		public class Normal : Mode
		{
			public override int mask { get { return Bit(Grid) | Bit(Temporary); } }
		}

		/// <summary>
		/// Placing a building: only the temporary building being placed and the ground under it.
		/// </summary>
		public class Plotting : Mode
		{
			public override int mask { get { return Bit(Grid) | Bit(Temporary); } }
		}

		/// <summary>
		/// A message is shown over the city: the grid takes no input.
		/// </summary>
		public class Message : Mode
		{
			public override int mask { get { return 0; } }
		}

		/// <summary>
		/// The effect played when the city appears: the grid takes no input.
		/// </summary>
		public class InitialEffect : Mode
		{
			public override int mask { get { return 0; } }
		}

		/// <summary>
		/// A full panel is over the city: the grid takes no input.
		/// </summary>
		public class GUI : Mode
		{
			public override int mask { get { return 0; } }
		}

		private Mode m_mode = new Normal();
		private Stack<Mode> m_stack = new Stack<Mode>();

		public Mode mode { get { return m_mode; } }

		public int mask { get { return m_mode.mask; } }

		public void NormalMode() { m_mode = new Normal(); }
		public void PlottingMode() { m_mode = new Plotting(); }
		public void MessageMode() { m_mode = new Message(); }
		public void InitialEffectMode() { m_mode = new InitialEffect(); }

		public void Push<M>() where M : Mode, new()
		{
			m_stack.Push(m_mode);
			m_mode = new M();
		}

		/// <summary>
		/// Goes back to the mode before the last Push; with nothing pushed the mode stays.
		/// </summary>
		public void Pop()
		{
			if (m_stack.Count > 0)
			{
				m_mode = m_stack.Pop();
			}
		}

		private static int Bit(int layer)
		{
			return layer < 0 ? 0 : 1 << layer;
		}
	}
}
