/*
 * Tutorial step that looks up an instruction set by its configured key and hands it to the
 * tutorial controller singleton to run.
 */
namespace President.Tutorial.Defs
{
  /// <summary>
  /// 指定したインストラクションを実行させる
  /// </summary>
  [Describe("インストラクション/指定してインストラクションを実行")]
  [SubClass(TutorialInstructionType.GO_NEXT_INSTRUCTION)]
  public class GoNextInstruction : TutorialInstruction
  {
    [SerializableField("name", "インストラクションのKey")]
    string m_name;

    public override void Execute(TutorialController controller)
    {
      Instructions next = Models.SerializableAsset<Instructions>.Get(this.m_name);

      // A key with no matching asset gives null, and the step then does nothing.
      if (next != null)
      {
        SingletonBehaviour<TutorialController>.Instance.ExecuteInstruction(next);
      }
    }
  }
}
