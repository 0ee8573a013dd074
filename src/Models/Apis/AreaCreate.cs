/*
 * Request to open an area. It posts an areaId and a hash, both set through properties, and is
 * answered as an OpenAreaModel.
 */
using UnityEngine;
using President.Networking;

namespace President.Models.Apis
{
  [EntryPoint("/users/create-area")]
  public class AreaCreate : Api<OpenAreaModel>
  {
    [PostParam("areaId")]
    protected int m_areaId; // 開放するAreaのID
    public int areaId { get { return m_areaId; } set { m_areaId = value; } }

    [PostParam("hash")]
    protected string m_hash;
    public string hash { get { return m_hash; } set { m_hash = value; } }
  }
}
