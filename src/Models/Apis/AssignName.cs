/*
 * Renames the user by posting the new name together with gold and freeCount values. It reads
 * changeNameFreeCount and changeNameGold from the response and exposes them as count and gold.
 */
using President.Networking;
using President.Models;

namespace President.Models.Apis
{
  [EntryPoint("/users/rename")]
  public class AssignName : Api<AssignName.Response>
  {
    [PostParam("name")]
    protected string m_name;

    [PostParam("gold")]
    protected int m_gold;

    [PostParam("freeCount")]
    protected int m_freeCount;

    public AssignName(string name, int gold, int freeCount)
    {
      m_name = name;
      m_gold = gold;
      m_freeCount = freeCount;
    }

    /// <summary>
    /// Nested so the request can name its own response type as Api&lt;AssignName.Response&gt;.
    /// </summary>
    public class Response
    {
      [SerializableField("changeNameFreeCount")]
      protected int m_count;

      [SerializableField("changeNameGold")]
      protected int m_gold;

      public int count
      {
        get
        {
          return m_count;
        }
      }

      public int gold
      {
        get
        {
          return m_gold;
        }
      }
    }
  }
}
