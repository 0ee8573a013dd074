/*
 * Tutorial step that runs a name-entry loop as a coroutine on the controller. The loop shows the
 * input panel, waits for OK, and sends the entered name to the server. On error it repeats until
 * the server accepts a name, then writes the accepted name to the session's own user. Wait yields
 * the coroutine handle, so the tutorial blocks until the loop ends.
 */
using System.Collections;
using UnityEngine;
using President.Models;
using President.Models.Apis;
using President.ViewModels;
using President.Views;


namespace President.Tutorial.Defs
{
  /// <summary>
  /// 名前入力
  /// </summary>
  [SubClass(TutorialInstructionType.INPUT_NAME)]
  [Describe("UI/名前入力")]
  public class InputNameInstruction : TutorialInstruction
  {
    YieldInstruction m_process;

    public override void Execute(TutorialController controller)
    {
      // Execute must run before Wait, since Wait yields this stored handle.
      this.m_process = controller.StartCoroutine(this.Process());
    }

    public override IEnumerator Wait()
    {
      yield return this.m_process;
    }

    IEnumerator Process()
    {
      bool success = false;
      string name = null;
      do
      {
        var vm = new InputNameViewModel();
        var panel = SingletonBehaviour<PanelManager>.Instance
          .Show<PanelInputName>("InputNamePanel", vm);

        bool ok = false;
        // Each attempt gets a fresh view model, handler and flag, so an OK from an earlier panel
        // cannot end this wait.
        vm.OnOk += () =>
        {
          ok = true;
        };

        while (!ok)
        {
          yield return 0;
        }

        panel.Hide();

        bool forward = false;
        name = vm.name;
        new AssignName(vm.name, 0, -1).Request(
          (Error e, AssignName.Response r) =>
          {
            if (!e.hasError)
            {
              success = true;
              forward = true;
            }
            else
            {
              // On error an alert is shown and the loop moves on only after it is dismissed;
              // success stays false, so the panel is shown again.
              GameUI.Instance.ShowAlertDialog("error",
                () =>
                {
                  forward = true;
                });
            }
          });

        while (!forward)
        {
          yield return 0;
        }

        yield return 0;
      }
      while (!success);

      this.facade.session.self.name = 
        name;
    }

    public class InputNameViewModel : ViewModel
    {
      public string name { get; private set; }
      public CommandWithArg OnInput;
      public Command OnOk;

      public InputNameViewModel()
      {
        OnInput += (object name) =>
        {
          this.name = name as string;
        };
      }
    }
  }
}
