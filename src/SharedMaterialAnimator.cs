/*
 * Drives a property of a shared material every frame from a looping curve. Subclasses implement
 * Sample to write the curve value into m_material.
 */
using UnityEngine;

namespace President {  
  public abstract class SharedMaterialAnimator : MonoBehaviour {
    [SerializeField]
    protected AnimationCurve m_curve = null;
    [SerializeField]
    protected Material m_material = null;

    Material m_savedMaterial = null;

    protected abstract void Sample(float val);

    private void Awake() {
      // The copy made here is what OnApplicationQuit restores from, so changes made while running
      // are undone on quit.
      m_savedMaterial = Object.Instantiate(m_material) as Material;
    }

    private void LateUpdate() {
      // The modulo loops the curve, which runs from 0 to its last key's time.
      Sample(m_curve.Evaluate(Time.time % m_curve[m_curve.length - 1].time));
    }

    private void OnApplicationQuit() {
      m_material.CopyPropertiesFromMaterial(m_savedMaterial);
    }
  }
}
