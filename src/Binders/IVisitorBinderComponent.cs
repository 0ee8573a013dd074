/*
 * Callback that a component receives with a Visitor on acquiring it.
 */
using UnityEngine;
using President.Grid;

namespace President.Binders {
	public interface IVisitorBinderComponent {

		void OnAcquireVisitor(Visitor visitor);
	}

}
