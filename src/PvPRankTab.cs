/*
 * Drives one team tab in a player-versus-player ranking list. Initialize binds a view model to the
 * tab, stores the user, derives one of four team colors from the user's building color, and writes
 * the team name into every TextMeshHelper under the tab. The color and the rank are formatted into
 * fixed sprite name patterns, so the head sprite, the rank sprite, the crown and the name outline
 * all follow from m_color and m_rank. SetRank and SetColorType refresh only the parts that depend
 * on the value they change. shouldMove tells a caller when the shown rank differs from the user's
 * current rank.
 */
using System;
using System.Collections.Generic;
using President;
using President.Models;
using President.Binders;
using President.ViewModels;
using UnityEngine;

public class PvPRankTab : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite m_colorHead;
    [SerializeField]
    private tk2dSprite m_colorRank;
    [SerializeField]
    private GameObject m_crown;
    [SerializeField]
    private float m_height = 50.5f;
    [SerializeField]
    private tk2dTextMesh peopleNumber;

    /// <summary>
    /// Filled by Initialize; UpdateNameTextColor recolors only the meshes held here.
    /// </summary>
    private List<TextMeshHelper> m_nameMeshs = new List<TextMeshHelper>();

    private ColorType m_color;
    private Int64     m_rank;

    // Accessor
    public tk2dTextMesh PeopleNumber { get { return this.peopleNumber; } }

    public ColorType color { get { return this.m_color; } }
    public Int64 rank { get { return this.m_rank; } }
    public UserModel user { get; private set; }
    /// <summary>
    /// True when the rank shown by this tab differs from the user model's rank; it reads user,
    /// which OnDisable sets to null.
    /// </summary>
    public bool shouldMove { get { return this.rank != this.user.rank; } }
    public float height { get { return this.m_height; } }

    public int depth { get; set; }

    /// <summary>
    /// チーム情報と表示色から初期化
    /// </summary>
    /// <param name="userModel">ユーザーモデル</param>
    /// <param name="isPlayer">表示しているパネルがプレイヤーのものかどうか</param>
    public void Initialize(UserModel userModel, bool isPlayer, bool isTeam)
    {
        this.GetComponent<BindingContext>().SetViewModel(new PvPRankViewModel(userModel, isPlayer, isTeam));

        user = userModel;

        // 色を取得する。
        SetColorTypeFromColor( userModel.buildingColor.color );

        // チーム名を設定する。
        foreach( TextMeshHelper textMesh in this.GetComponentsInChildren<TextMeshHelper>() )
        {
            m_nameMeshs.Add( textMesh );
            textMesh.SetText( TeamModel.GetTeamName( userModel ) );
        }

        UpdateHeadSprite();
        UpdateNameTextColor();
        // Runs after the color is set, so the rank sprite name is built with the right color.
        SetRank( (Int32)TeamModel.GetRank( user ) );
    }

    public Color GetNameColor()
    {
        switch( m_color )
        {
            case ColorType.RED    : return new Color( 0.509803927f, 0.0f, 0.301960796f, 1.0f );
            case ColorType.GREEN  : return new Color( 0.0f, 0.301960796f, 0.0f, 1.0f );
            case ColorType.BLUE   : return new Color( 0.00392156886f, 0.227450982f, 0.443137258f, 1.0f ); 
            case ColorType.YELLOW : return new Color( 0.443137258f, 0.227450982f, 0.0f, 1.0f );
            default: return Color.white;
        }
    }

    /// <summary>
    /// チームの順位を更新する.
    /// </summary>
    /// <param name="rank">チームの順位.</param>
    public void SetRank( Int64 rank )
    {
        this.m_rank = rank;
        // Flags the binding context dirty after the rank changes.
        GetComponent<BindingContext>().SetDirty();

        // This also shows the crown only for first place.
        UpdateRankSprite();
    }

    /// <summary>
    /// チーム色を設定する。
    /// </summary>
    /// <param name="colorType">チーム色.</param>
    public void SetColorType( ColorType colorType )
    {
        this.m_color = colorType;

        UpdateHeadSprite();
        UpdateRankSprite();
        UpdateNameTextColor();
    }

    void OnDisable()
    {
        user = null;
    }

    /// <summary>
    /// 色からチーム色を設定する。
    /// </summary>
    /// <param name="color">色.</param>
    private void SetColorTypeFromColor( Color color )
    {
        // Picks the team color by exact component comparisons: with zero blue, it is red when
        // green is also zero and yellow otherwise; with any blue, it is green when green exceeds
        // blue and blue otherwise. For example (1, 0, 0) gives RED and (0, 0.5, 1) gives BLUE.
        if( color.b == 0.0f )
        {
            if( color.g == 0.0f ) m_color = ColorType.RED;
            else m_color = ColorType.YELLOW;
        }
        else
        {
            if( color.g > color.b ) m_color = ColorType.GREEN;
            else m_color = ColorType.BLUE;
        }
    }

    private void UpdateHeadSprite()
    {
        m_colorHead.SetSprite( headSpriteName );
    }

    private void UpdateRankSprite()
    {
        m_crown.SetActive( rank == 1 );
        m_colorRank.SetSprite( rankSpriteName );
    }

    private void UpdateNameTextColor()
    {
        Color color = GetNameColor();
        foreach( TextMeshHelper textMesh in m_nameMeshs )
        {
            textMesh.outlineColor = color;
            // Reapplies the mesh's current text color after the outline color changes.
            textMesh.SetColor( textMesh.textMesh.color );
        }

        // Uses the same RGB as the name color, with alpha set to zero.
        this.peopleNumber.renderer.material.color = new Color( color.r, color.g, color.b, 0.0f );
    }

    public enum ColorType
    {
        BLUE,
        GREEN,
        RED,
        YELLOW,
    }

    private string rankSpriteName
    {
        // For example, a RED tab at rank 2 yields "CB_UI_Text_Ranking_Red2nd_A_001".
        get { return string.Format( rankSpriteNameFormat, colorName, rankString ); }
    }
    private string headSpriteName
    {
        get { return string.Format( headSpriteNameFormat, colorName ); }
    }
    private string rankSpriteNameFormat
    {
        get { return "CB_UI_Text_Ranking_{0}{1}_A_001"; }
    }
    private String headSpriteNameFormat
    {
        get { return "CB_UI_Board_RankingTab_{0}_A_001"; }
    }

    private string rankString
    {
        get
        {
            if( m_rank == 1 ) return "1st";
            if( m_rank == 2 ) return "2nd";
            if( m_rank == 3 ) return "3rd";
            // Any rank other than 1, 2 or 3 just appends "th", so 4 gives "4th".
            return ( m_rank + "th" );
        }
    }

    private string colorName
    {
        get
        {
            switch( m_color )
            {
                case ColorType.BLUE:    return "Blue";
                case ColorType.GREEN:   return "Green";
                case ColorType.RED:     return "Red";
                case ColorType.YELLOW:  return "Yellow";
                // A value outside the enum falls back to the blue sprite names.
                default:                return "Blue";
            }
        }
    }
}
