/*
 * Spawns m_num mobs of definition m_mobId for one building, one every m_interval seconds, in a
 * coroutine that CreateStart launches after storing the building. Each spawn asks the
 * MobController singleton to add a one-element definition list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using President.Models;

namespace President.Common.SkillFX {

  public class CreateMob : MonoBehaviour {

    [SerializeField]
    protected int m_mobId = 0;
    [SerializeField]
    protected float m_interval = 0.0f;
    [SerializeField]
    protected int m_num = 0;

    private BuildingModel m_building = null;

    public void CreateStart(BuildingModel b) {
      m_building = b;
      StartCoroutine(Create());
    }
    private IEnumerator Create() {
      for (int i = 0; i < m_num; ++i) {
        var mobCon = global::Singleton<MobController>.Instance;
        mobCon.AddMob(
          new List<Models.Defs.MobDef>() {
            Def<Models.Defs.MobDef>.Get(m_mobId)
          },
          m_building);
        // The wait comes after each spawn, so the first mob appears at once. For example, with
        // three mobs and a 2-second interval, mobs appear at 0, 2 and 4 seconds.
        yield return new WaitForSeconds(m_interval);
      }
    }
  }
}
