/*
 * Tutorial message steps. MessageInstruction locks grid input and the game UI unless allowInput is
 * set, then has the controller say a localized message. Its Wait either unlocks at once when
 * dontWait is set, or waits for a touch, plus a second touch if SaySkip returns true, before
 * unlocking. HideMessageInstruction hides the message. ProcessCustomMessagesInstruction shows each
 * stored message in turn and waits for a touch after each one.
 */
using System.Collections;

namespace President.Tutorial.Defs
{
  [Describe("UI/メッセージ表示")]
  [SubClass(TutorialInstructionType.MESSAGE)]
  public class MessageInstruction : TutorialInstruction
  {
    [SerializableField("speak", "口パクさせる")]
    [Optional]
    bool m_isSpeak = true;

    [SerializableField("weight", "口パクの強さ")]
    [Optional]
    float m_weight = 0.8f;

    [SerializableField("presenter", "発言者")]
    MessagePresenter m_presenter;

    [SerializableField("msg", "メッセージキー")]
    Models.LangEntry.Ref m_message;

    [Optional]
    [SerializableField("dontWait", "タップを待たない")]
    bool m_dontWait;

    [SerializableField("allowInput", "ゲーム操作可能")]
    [Optional]
    bool m_allowInput;

    [Optional]
    [SerializableField("isRight", "右側に表示")]
    bool m_isRight;

    [SerializableField("slot")]
    [Optional]
    int m_slot;

    TutorialController m_controller;

    public override void Execute(TutorialController controller)
    {
      LockInput(controller);
      controller.Say(m_presenter, m_message.id, m_dontWait, m_isRight, m_slot, m_isSpeak, m_weight);
      // Stored for Wait, which unlocks input through this controller.
      this.m_controller = controller;
    }

    public override IEnumerator Wait()
    {
      if (m_dontWait)
      {
        UnlockInput(m_controller);
        return DontWait();
      }
      else
      {
        return UnlockAfter();
      }
    }

    void LockInput(TutorialController controller)
    {
      // With allowInput set nothing is locked here, and UnlockInput also returns early, so locks
      // and unlocks stay balanced.
      if (m_allowInput)
      {
        return;
      }

      controller.LockGridInput();
      controller.LockGameUI();
    }

    void UnlockInput(TutorialController controller)
    {
      if (m_allowInput)
      {
        return;
      }

      controller.UnlockGameUI();
      controller.UnlockGridInput();
    }

    IEnumerator UnlockAfter()
    {
      // The touch wait is driven by hand with MoveNext, yielding one frame per step instead of
      // yielding the nested enumerator.
      IEnumerator wait = new WaitForTouchInstruction().Wait();
      while (wait.MoveNext())
      {
        yield return 0;
      }

      // A true result from SaySkip makes the step wait for one more touch before unlocking.
      if (this.m_controller.SaySkip())
      {
        wait = new WaitForTouchInstruction().Wait();
        while (wait.MoveNext())
        {
          yield return 0;
        }
      }

      UnlockInput(m_controller);
    }

    IEnumerator DontWait()
    {
      yield break;
    }
  }

  /// <summary>
  /// チュートリアルメッセージを隠す
  /// </summary>
  [Describe("UI/メッセージを隠す")]
  [SubClass(TutorialInstructionType.HIDE_MESSAGE)]
  public class HideMessageInstruction : TutorialInstruction
  {
    public override void Execute(TutorialController controller)
    {
      controller.ShutUp();
    }
  }

  [SubClass(TutorialInstructionType.PROCESS_CUSTOM_MESSAGES)]
  public class ProcessCustomMessagesInstruction : TutorialInstruction
  {
    [SerializableField("speak", "口パクさせる")]
    [Optional]
    bool m_isSpeak = true;

    [Optional]
    [SerializableField("weight", "口パクの強さ")]
    float m_weight = 0.8f;

    /// <summary>
    /// Does nothing; all the work happens in Wait.
    /// </summary>
    public override void Execute(TutorialController controller)
    {
    }

    public override IEnumerator Wait()
    {
      var messages = SingletonBehaviour<TutorialController>.Instance.storedMessages;
      // An empty store ends Wait at once. Each message uses the PENNY presenter on the left side
      // in slot 0.
      foreach (var msg in messages)
      {
        SingletonBehaviour<TutorialController>.Instance.SayDynamic(MessagePresenter.PENNY, msg, false, false, 0, m_isSpeak, m_weight);
        IEnumerator wait = new WaitForTouchInstruction().Wait();
        while (wait.MoveNext())
        {
          yield return 0;
        }
      }
    }
  }
}
