/*
 * Keeps the player's birth date in PlayerPrefs and runs a small state machine that either asks for
 * the date or hands the stored value to a caller's callback. GetAge picks ConfirmState when no
 * valid date is known and ValidatedState otherwise, passing a setup lambda that registers the
 * callback on that state. SetAge writes the date as a binary long string, which the age getter
 * reads back lazily.
 */
using UnityEngine;
using System;
using President.AgeVerficationStates;
namespace President {
  public class AgeVerification : IHasStateHolder
  {
    private const string KEY = "AGE_VERFICATION_KEY";

    protected DateTime m_age;
    private StateHolder m_stateHolder = new StateHolder();
    IStateHolder IHasStateHolder.GetStateHolder() { return m_stateHolder;}

    public AgeVerification()
    {
      Refrash();
    }

    // ただの年齢でなく誕生日を入力する事にしたので年齢という呼び方はそぐわないがあえてそのままにしてある
    public DateTime age
    {
      get
      {
        // PlayerPrefs is read only while the cached value is still default, so once a valid date
        // is loaded it is not parsed again.
        if(DateTimeUtil.IsValid(m_age) == false &&
           PlayerPrefs.HasKey(KEY))
        {
          m_age = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(KEY)));
        }
        
        return m_age;
      }
    }

    public bool isValid
    {
      get
      {
        return DateTimeUtil.IsValid(age);
      }
    }

    public void Refrash()
    {
      this.LState<AgeVerification>().Enter<Base>();
    }

    public void GetAge(Action<DateTime> callback)
    {
      if (!isValid)
      {
        currentState.Enter<ConfirmState>(x =>
        {
          x.SetCallback(callback);
        });
      }
      else
      {
        currentState.Enter<ValidatedState>(x =>
        {
          x.SetCallback(callback);
        });
      }
    }

    public void SetAge(DateTime time)
    {
      PlayerPrefs.SetString(KEY, time.ToBinary().ToString());
      m_age = time;
    }

    protected Base currentState
    {
      get
      {
        return this.GetCurrentLState<AgeVerification>() as Base;
      }
    }

  }
}

public static partial class DateTimeUtil
{
  public static bool IsValid(this DateTime time)
  {
    // A DateTime equal to default(DateTime), which is DateTime.MinValue, counts as unset.
    return time != default( DateTime );
  }
}
