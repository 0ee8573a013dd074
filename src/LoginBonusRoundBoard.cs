/*
 * Shows a round number, shifting it up by one and keeping two zero-padded digits, so 4 reads "05"
 * and 99 reads "00".
 */
using UnityEngine;

public class LoginBonusRoundBoard : LoginBonusObject
{

  [SerializeField]
  private tk2dTextMesh number;

  public void Setup(int roundNum, float positionRate, float hight, Vector3 localScale)
  {
    roundNum = (roundNum + 1) % 100; // 何で0スタート何だ

    number.text = roundNum.ToString("00");
    base.Setup(positionRate, hight, localScale);
  }
}
