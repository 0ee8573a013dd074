/*
 * Holds a LightWeightState, entered through Enter and left through Leave.
 */
using UnityEngine;

namespace President {
	public interface IStateHolder {
		LightWeightState state { get; }

		void Enter(LightWeightState state);
		void Leave();
	}
}
