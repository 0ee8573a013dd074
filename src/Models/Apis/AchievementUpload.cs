/*
 * Posts completed achievement ids to the update endpoint. It reads the response's
 * completedAchievements list, where each entry is an id with its reward, into
 * AchievementRequestModel.
 */
using System.Collections.Generic;
using President.Networking;
using President.Models.Defs;

namespace President.Models.Apis
{
  [EntryPoint("/achievement/update")]
  public class AchievementUpload : Api<AchievementRequestModel>
  {
    [PostParam("achievementIds")]
    protected List<int> m_achievementId;

    public AchievementUpload(int achievementId)
    { 
      // The endpoint takes a list, so the single id is wrapped in a one-element list.
      m_achievementId = new List<int>();
      m_achievementId.Add(achievementId);
    }
  }
}




namespace President.Models.Apis
{
  public class AchievementRequestModel
  {
    [SerializableField("completedAchievements")]
    protected List<AchievementReawrd> m_achievements;

    public List<AchievementReawrd> achievements
    {
      get
      {
        return m_achievements;
      }
    }

    public class AchievementReawrd
    {
      [SerializableField("id")]
      public int id;

      [SerializableField("reward")]
      public Reward reward;
    }
  }
}
