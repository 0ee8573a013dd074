/*
 * Shows one effect value at a time as a signed label with a matching icon, and cycles through
 * several effects once per second. Show takes parallel lists. The types and values must be
 * non-empty and equally long, and the item list needs an entry at each index whose type is ITEM or
 * PRODUCT.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using President.Models.Defs;

public class AreaEffectDisplay : MonoBehaviour {
  public enum Type
  {
    PEOPLE_UP = 0,
    PEOPLE_DOWN = 1,
    COIN = 2,
    SUPPORT_PEOPLE = 3,
    ELECTRICITY = 4,
    WATER = 5,
    ITEM = 6,
    PRODUCT = 7,
    PEOPLE_CAPACITY = 8,
    NEED_ELECTRICITY = 9,
    NEED_WATER = 10,
		EFFECT_RANGE = 11,
	}

  [SerializeField]
  protected GameObject[] m_icons;

  [SerializeField]
  protected tk2dTextMesh m_label;

  List<Type> m_types;
  List<long> m_values;
  int m_index;

	List<ItemDef> m_items;

  public void Show( List<Type> type, List<long> val, List<ItemDef> def )
  {
		// Stops a cycle left over from an earlier Show, so only one coroutine advances m_index.
		StopAllCoroutines ();
    m_types = type;
    m_values = val;
    m_index = 0;
		m_items = def;
    ShowEffect();
    if( type.Count > 1 )
    {
      StartCoroutine( EffectUpdate() );
    }
  }

  public IEnumerator EffectUpdate()
  {
    while( true )
    {
      yield return new WaitForSeconds( 1f );
      m_index = ( m_index + 1 ) % m_types.Count;
      ShowEffect();
    }
  }

  public void ShowEffect()
  {
    var diff = m_values[ m_index ];
    var type = m_types[ m_index ];
    var color = diff > 0 ? new Color( 0.0f / 255.0f, 58.0f / 255.0f, 0.0f / 255.0f, 0f ) : new Color( 172f / 255f, 0f / 255f, 0f / 255f, 0f );
    // A type with no icon slot leaves the display unchanged.
    if( m_icons.Length <= (int)type ) return;
    m_label.renderer.material.color = color;

    // Zero takes the first format section, so 5 shows +5, -3 shows -3 and 0 shows +0.
    m_label.text = diff.ToString( "+0;-0" );
    m_label.color = diff >= 0 ? Color.green : Color.red;
    switch( type )
	{
      case Type.COIN:
      case Type.WATER:
      case Type.ELECTRICITY:
      case Type.PRODUCT:
        m_label.text += "%";
        break;
    }
	// For needs, a decrease is good, so the colors are flipped. A value of -100 is shown as a
	// plain 0.
	if( type == Type.NEED_ELECTRICITY || type == Type.NEED_WATER )
	{
		if (diff == -100) {
			m_label.text = "0";
		}
		else {
			m_label.text += "%";
		}
		m_label.color = diff <= 0 ? Color.green : Color.red;

	}
    for( int i = 0; i < m_icons.Length; i++ )
    {
      if( m_icons[ i ] != null )
      {
        m_icons[ i ].SetActive( i == (int)type );
      }
    }

    if( type == Type.ITEM || type == Type.PRODUCT )
    {
      if( m_icons[ (int)type ] != null )
	  {
		var sprite = m_icons[(int)type].GetComponentInChildren<tk2dSprite>();
		sprite.SetSprite(m_items[m_index].icon);
      }
    }
  }
}
