/*
 * Asks for a birth date and shows a confirmation panel. On confirmation it stores the date, fires
 * the callbacks and moves to ValidatedState.
 */
using UnityEngine;
using System;

namespace President.AgeVerficationStates
{
  public class ConfirmState : Base
  {
    private Panel m_panel = new Panel();

    protected override void EnterImpl()
    {
      GameUI.Instance.ShowAgeInput(Input);
      base.EnterImpl();
    }

    protected override void LeaveImpl()
    {
      m_panel.Hide();
    }

    public void Input(DateTime time)
    {
      // Holding the returned panel lets LeaveImpl hide it.
      m_panel = GameUI.Instance.ShowAgeConfirm(time, () =>
      {
        SetAge(time);
      });
    }

    public void SetAge(DateTime age)
    {
      manager.SetAge(age);
      OnAge(age);
      Enter<ValidatedState>();
    }
  }
}
