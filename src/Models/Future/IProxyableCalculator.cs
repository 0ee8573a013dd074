/*
 * Calculator contract whose single Setup method receives the UserModel it is set up with.
 */
using UnityEngine;

namespace President.Models.Future
{
	public interface IProxyableCalculator
	{
		void Setup(UserModel user);
	}
}
