/*
 * Loops a writing animation while enabled. The comma objects are first hidden and reset to y 0.
 * They are then shown one per second, each dropping in from 15 units above with a bounce while the
 * base balloon shakes. After the last one and one more second, all commas hide and the cycle
 * repeats.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WrittingMessageBalloonUpdate : MonoBehaviour
{
	public List<GameObject> m_commaList;
	public GameObject m_baseBalloon;
	
	void OnEnable()
	{
		m_commaList.ForEach ( delegate( GameObject c ) {
			c.transform.SetLocalY( 0.0f );
			c.SetActive( false );
		} );

		//バルーンの大きさを戻しておく
		m_baseBalloon.transform.localScale = new Vector3 ( 1.0f, 1.0f, 1.0f );

		StartCoroutine( Animate() );
	}

	IEnumerator Animate()
	{
		while( true )
		{
			foreach( GameObject comma in m_commaList )
			{	
				comma.SetActive( true );

				Vector3 pos = comma.transform.localPosition;
				pos.y += 15.0f;
				
				// MoveFrom starts the comma at the raised position and ends it at its current one.
				iTween.MoveFrom( comma, iTween.Hash( "position", pos, "islocal", true, "easeType", iTween.EaseType.easeOutBounce , "time", 0.6f ) );
				iTween.ShakeScale( m_baseBalloon, iTween.Hash( "x", 0.2f, "delay", 0.15f, "time", 0.3f ) );
				yield return new WaitForSeconds( 1.0f );
			}

			//全部表示した後に間を開ける
			yield return new WaitForSeconds( 1.0f );

			//全て表示したらリセット
			m_commaList.ForEach ( delegate( GameObject c ) {
				c.SetActive( false );
			} );
		}
	}
}
