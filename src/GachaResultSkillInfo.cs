/*
 * Holds the star sprite, description text and level text for one skill row of a gacha result and
 * exposes them through read-only properties; DispNone switches the row into an empty state.
 */
using UnityEngine;
using Message;

/// <summary>
/// スキルのレベルと効果表示を制御するクラス
/// </summary>
public class GachaResultSkillInfo : MonoBehaviour {
    // スキルのレベル
    [SerializeField]
    private tk2dSprite star;
    // スキルの効果
    [SerializeField]
    private TextMesh desc;
    // インテージ結果非表示の際、メッセージの先頭に出るレベル表記
    [SerializeField]
    private tk2dTextMesh levelNum;
    private void Start () {
    }
	private void Update () {
	}
    /// <summary>
    /// Starオブジェクトのゲッター
    /// </summary>
    public tk2dSprite Star {
        get {
            return star;
        }
    }
    /// <summary>
    /// Descオブジェクトのゲッター
    /// </summary>
    public TextMesh Desc {
        get {
            return desc;
        }
    }
    /// <summary>
    /// LevelNumオブジェクトのゲッター
    /// </summary>
    public tk2dTextMesh LevelNum {
        get {
            return levelNum;
        }
    }
    /// <summary>
    /// インテージ結果非表示の時に、「なし」の表示をさせる
    /// </summary>
    public void DispNone() {
        // インテージ結果が非表示の時に、Lvの表記はいらない
        levelNum.gameObject.SetActive(false);
		// With level and star hidden, only the COMMON_NONE message string remains visible.
		star.gameObject.SetActive(false);
        desc.text = GameString.GetString(Common_msg.COMMON_NONE);
    }
}
