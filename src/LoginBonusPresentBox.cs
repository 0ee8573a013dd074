/*
 * Shows one day's gift box on the login bonus path. Setup labels the day and uses gold box art for
 * any rarity other than Normal. It places boxes at alternating heights and tilts the road segment.
 * It then either shows the box already open or fills the balloon with the reward icon and amount
 * and starts it bobbing. While the box is closed, Update scales the balloon and day label by how
 * close positionRate is to basePositionRate. PlayOpen squashes the box, and iTween completion
 * messages then run OnCompleteBoxCharge, which launches the lid and raises the effect, and finally
 * OnCompleteOpen.
 */
using UnityEngine;
using System;
using President.Models;
using President;

public class LoginBonusPresentBox : LoginBonusObject
{

  [SerializeField]
  protected GameObject ballonRoot;
  [SerializeField]
  protected GameObject iconRoot;
  [SerializeField]
  public GameObject effectRoot;
  [SerializeField]
  protected GameObject daysRoot;
  [SerializeField]
  protected tk2dSprite icon;
  [SerializeField]
  protected tk2dTextMesh num;
  [SerializeField]
  protected tk2dTextMesh days;

  [SerializeField]
  protected GameObject road;
  [SerializeField]
  protected GameObject box;
  [SerializeField]
  protected GameObject lid;

  private bool m_isOpen;

  private Action onOpen;
  private Action onCompleteOpen;

  public void Setup(bool isOpened, int day, LoginBonusModel.Bonus bonus, float positionRate)
  {

    // Pads to two digits, so day 7 reads "07".
    days.text = day.ToString("00");
    days.renderer.material.color = new Color(130f / 255f, 40f / 255f, 0x00, 0);

    base.Setup(positionRate, 0, Vector3.one);

    transform.localScale = Vector3.one;


    // Odd days sit at -95 and even days at -135, giving a zigzag.
    hight = (day % 2 == 1) ? -95f : -135f;

    if (bonus.rare != LoginBonusModel.Bonus.Rarity.Normal)
    {
      box.GetComponent<tk2dSprite>().SetSprite("CB_UI_Login_GoldBox_A_001");
      lid.GetComponent<tk2dSprite>().SetSprite("CB_UI_Login_GoldBox_A_002");
    }


    // Day 1 has no road; odd days tilt it 20 degrees, even days 350 degrees.
    if (day == 1)
    {
      road.SetActive(false);
    }
    else if (day % 2 == 1)
    {
      road.transform.localRotation = Quaternion.Euler(0, 0, 20);
      road.transform.localScale = new Vector3(0.8f, 1f, 1f);
    }
    else
    {
      road.transform.localRotation = Quaternion.Euler(0, 0, 350);
      road.transform.localScale = new Vector3(0.8f, 1f, 1f);
    }

    if (isOpened)
    {

      m_isOpen = true;

      if (ballonRoot != null)
      { 
        ballonRoot.SetActive(false); 
      }

      // Puts the lid straight into its open pose; the return skips the balloon setup, so an opened
      // box shows no reward.
      lid.transform.localPosition = new Vector3(-34.7f, 29.5f, lid.transform.localPosition.z);
      lid.transform.localRotation = Quaternion.Euler(0, 0, 47.5f);

      return;
    }


    // Bobs the balloon 5 units up and down in local space, 0.5 seconds each way.
    iTween.MoveTo(ballonRoot,
                  iTween.Hash("y", ballonRoot.transform.localPosition.y + 5f, "islocal", true, "time", 0.5f, 
                              "easetype", iTween.EaseType.easeOutQuad, "looptype", iTween.LoopType.pingPong));

    icon.SetSprite(bonus.reward.GetIcon());

    // Branches on the runtime reward type; "#,0" adds group separators, so 12345 becomes "12,345".
    // A type matched by no branch leaves the label as it was.
    if (bonus.reward is CoinReward)
    {

      num.SetText((bonus.reward as CoinReward).value.ToString("#,0"));
    }
    else if (bonus.reward is GoldReward)
    {

      num.SetText((bonus.reward as GoldReward).value.ToString("#,0"));

      icon.transform.localPosition = icon.transform.localPosition - new Vector3(0f, 4f, 0f);
    }
    else if (bonus.reward is BattlePointReward)
    {

      num.SetText((bonus.reward as BattlePointReward).value.ToString("#,0"));
    }
    else if (bonus.reward is BuildingReward)
    {

      var bonusNum = (int)(bonus.reward as BuildingReward).value;
      // Shows a building count only above one; otherwise the label is hidden.
      if (bonusNum > 1)
      {
        num.SetText(bonusNum.ToString());
      }
      else
      {
        num.gameObject.SetActive(false);
      }
      // アイコンの表示調整
      icon.scale = Vector3.one * 40f;
      icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, -20, icon.transform.localPosition.z);
    }
    else if (bonus.reward is ItemReward)
    {
      num.SetText((bonus.reward as ItemReward).value.ToString());
      // アイコンの表示調整
      icon.scale = Vector3.one * 50f;
      icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, -15, icon.transform.localPosition.z);
    }
  }

  public void PlayOpen(Action onOpen, Action onComplete)
  {
    this.onOpen = onOpen;
    this.onCompleteOpen = onComplete;

    iTween.ScaleTo(ballonRoot, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));
    iTween.MoveTo(ballonRoot, iTween.Hash("y", 20f, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInQuad));

    // Parents the lid to the box so it squashes along with it.
    lid.transform.parent = box.transform;

    iTween.ScaleTo(box.gameObject,
                   iTween.Hash("scale", new Vector3(1, 0.8f, 1), "time", 0.5f, 
                               "easetype", iTween.EaseType.easeOutCubic, 
                               "oncomplete", "OnCompleteBoxCharge", "oncompletetarget", base.gameObject));

    // Set at once so Update stops overriding the balloon's scale while it shrinks.
    this.m_isOpen = true;
  }

  protected void OnCompleteBoxCharge()
  {

    if (onOpen != null)
    { 
      onOpen();
    }

    ballonRoot.SetActive(false);

    // Moves the reward icon under the effect so it rises and grows with it.
    iconRoot.transform.parent = effectRoot.transform;
    iconRoot.transform.localPosition = new Vector3(0f, 0f, -10f);
    iconRoot.transform.localRotation = Quaternion.identity;
    iconRoot.transform.localScale = Vector3.one;

    // Detaches the lid from the box, so the box's rebound does not carry the lid as it flies up
    // 500 units.
    lid.transform.parent = box.transform.parent;

    iTween.MoveTo(lid.gameObject, iTween.Hash("y", lid.transform.localPosition.y + 500f, "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeOutQuad));
    iTween.ScaleTo(box.gameObject, iTween.Hash("scale", new Vector3(1, 1, 1), "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));

    effectRoot.SetActive(true);
    effectRoot.transform.localScale = Vector3.zero;


    iTween.ScaleTo(effectRoot.gameObject, iTween.Hash("scale", Vector3.one * 1.3f, "time", 1f, "easetype", iTween.EaseType.easeInOutQuad));
    // Subtracting hight offsets the box's own height; with hight -95 and a start y of 0, the
    // target is 175.
    iTween.MoveTo(effectRoot.gameObject, iTween.Hash("y", 
                                                     effectRoot.transform.localPosition.y - this.hight + 80f, 
                                                     "islocal", true, "time", 1f, "easetype", iTween.EaseType.easeInOutQuad, 
                                                     "oncomplete", "OnCompleteOpen", "oncompletetarget", base.gameObject));
  }

  protected override void Update()
  {
    base.Update();

    if (m_isOpen)
    { 
      return; 
    }

    // Closeness is 1 minus the distance between rates, clamped; a distance of 0.25 gives 0.75, so
    // the balloon is 1.325 and the label 0.75.
    ballonRoot.transform.localScale = Vector3.one * Mathf.Lerp(0.8f, 1.5f, Mathf.Clamp01(1f - Mathf.Abs(positionRate - basePositionRate)));
    daysRoot.transform.localScale = Vector3.one * Mathf.Clamp01(1f - Mathf.Abs(positionRate - basePositionRate));
  }

  protected void OnCompleteOpen()
  {
    if (onCompleteOpen != null)
    { 
      onCompleteOpen(); 
    }
  }
}
