/*
 * On entry, passes the already stored date to the registered callbacks.
 */
using UnityEngine;

namespace President.AgeVerficationStates
{
  public class ValidatedState : Base
  {
    protected override void EnterImpl()
    {
      OnAge(manager.age);
      base.EnterImpl();
    }
  }
}
