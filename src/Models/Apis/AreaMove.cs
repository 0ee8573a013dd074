/*
 * Request to move to an area, posting areaId and buildingHash and answered with a SuccessModel.
 */
using President.Networking;
using President.Models;

namespace President.Models.Apis
{
  [EntryPoint("/users/move-area")]
  public class AreaMove : Api<SuccessModel>
  {
    [PostParam("areaId")]
    protected int m_areaId;
    public int areaId { get { return m_areaId; } set { m_areaId = value; } }

    [PostParam("buildingHash")]
    protected string m_buildingHash;
    public string buildingHash { get { return m_buildingHash; } set { m_buildingHash = value; } }

    /// <summary>
    /// The hash is optional; buildingHash stays null when only the area id is given.
    /// </summary>
    public AreaMove(int areaId, string hash = null)
      : base()
    {
      this.m_areaId = areaId;
      buildingHash = hash;
    }
  }
}
