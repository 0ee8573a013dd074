using System;
using System.Collections.Generic;
using UnityEngine;

namespace President.Models
{
	/// <summary>
	/// A map from grid cells to the objects covering them. retriever gives the cells an object
	/// covers; Mark puts an object on its cells, Unmark takes it off. GetPositions lists the
	/// cells the map knows of.
	/// </summary>
	public abstract class PositionMapBase<T>
	{
		protected PositionMapBase(Func<T, IArea> retriever)
		{
			this.retriever = retriever;
		}

		protected Func<T, IArea> retriever { get; private set; }

		public abstract void Mark(T obj);

		public abstract void Unmark(T obj);

		public abstract IEnumerable<Vector2> GetPositions();
	}
}
