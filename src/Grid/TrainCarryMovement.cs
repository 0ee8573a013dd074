/*
 * Moves a trailing car by borrowing its leader's path and progress value, so it never advances on
 * its own.
 */
using UnityEngine;

namespace President.Grid
{
	public class TrainCarryMovement : TrainMovement
	{
		TrainMovement m_leader;
		public TrainCarryMovement(TrainMovement leader)
		{
			m_leader = leader;
			Offset = leader.Offset;
		}

		public override IMobPath GetPathAt(int index)
		{
			// The carry reads the leader's path one index further along.
			return m_leader.GetPathAt(index + 1);
		}

		public override float CurValue
		{
			get { return m_leader.CurValue; }
		}

		protected override void MoveValue(float value)
		{
		}

		public override void MovePosition(float value, int count, out Vector3 position, out float angle)
		{
			base.MovePosition(value, count, out position, out angle);
			// The car's angle is rotated half a turn from the heading the base class computes.
			angle += 180;
		}
	}
}
