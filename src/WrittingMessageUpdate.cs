/*
 * Loops a writing animation while enabled: the text shows one to four dots in half-second steps,
 * while the pen moves right from x 5 and rocks on a looping rotation.
 */
using UnityEngine;
using System.Collections;

public class WrittingMessageUpdate : MonoBehaviour
{
	TextMeshHelper	m_textMeshHelper;
	public GameObject m_pen;

	void OnEnable()
	{
		m_textMeshHelper = GetComponent< TextMeshHelper >();

		//ドットをリセットしておく
		m_textMeshHelper.SetText( new string( '.', 1 ) );
		
		//ペンの動きは一定でOK
		m_pen.transform.SetLocalX ( 5.0f );
		m_pen.transform.eulerAngles = Vector3.zero;

		StartCoroutine( Animate() );
	}

	IEnumerator Animate()
	{
		if( m_textMeshHelper == null ) yield break;

		iTween.RotateFrom( m_pen, iTween.Hash( "z", -15, "islocal", true, "time", 0.5f, "looptype", iTween.LoopType.loop ) );

		for(;;)
		{
			for(int i = 1; i <= 4; i++ )
			{
				m_textMeshHelper.SetText( new string( '.', i ) );
				// The pen moves 4 units per dot, so three dots put it at x 17.
				m_pen.transform.SetLocalX ( i * 4 + 5.0f);
				
				yield return new WaitForSeconds( 0.5f );
			}
		}
	}
}
