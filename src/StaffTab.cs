/*
 * RecruitAnimation starts a coroutine that activates the Stamp object, then waits half a second.
 */
using UnityEngine;
using President;
using System.Collections;


public class StaffTab : MonoBehaviour
{
	[SerializeField]
	GameObject Stamp;

	public void RecruitAnimation()
	{
		StartCoroutine(_RecruitAnimation());
	}

	IEnumerator _RecruitAnimation()
	{
		Stamp.SetActive(true);
		yield return new WaitForSeconds(0.5f);
	}

}
