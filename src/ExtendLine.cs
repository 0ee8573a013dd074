/*
 * Scrolls the renderer's texture sideways at velocity units per second, tiling it to the object's
 * x scale; OnCompleteEnter starts a looping, half-transparent white colour pulse.
 */
using UnityEngine;

public class ExtendLine : MonoBehaviour
{
  public Renderer targetRenderer;
  public float velocity;
  private float offset;

  // Use this for initialization
  void Start()
  { 
  
  }

  // Update is called once per frame
  void Update()
  {
    offset += velocity * Time.deltaTime;

    // Repeats the texture 0.3 times per unit of local x scale, so a scale of 10 gives 3 repeats
    // and the pattern keeps its density as the line stretches.
    targetRenderer.material.mainTextureScale = new Vector2(transform.localScale.x * 0.3f, 1);
    targetRenderer.material.mainTextureOffset = new Vector2(offset, 0);
  }

  private void OnCompleteEnter()
  {
    iTween.ColorTo(targetRenderer.gameObject, iTween.Hash("name", "loop", "color", new Color(1f, 1f, 1f, 0.4f), "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));

  }
}
