/*
 * Base for the age verification states; it holds a callback chain that receives the date, and
 * drops that chain when a state is left.
 */
using UnityEngine;
using System;

namespace President.AgeVerficationStates
{
  public class Base : LightWeightState<AgeVerification>
  {
    /// <summary>
    /// Starts as a no-op lambda, so it can be invoked before any callback is added.
    /// </summary>
    protected Action<DateTime> OnAge = x => { };

    protected AgeVerification controller
    {
      get
      {
        return manager;
      }
    }

    public void SetCallback(Action<DateTime> callback)
    {
      OnAge += callback;
    }

    public override void Leave()
    {
      OnAge = null;
    }
  }
}
