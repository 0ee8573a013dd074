/*
 * Lays out a subtitle bar along the bottom of the camera view and shows, hides or slides away its
 * text.
 */
using UnityEngine;
using System;

public class DispSubtitle : MonoBehaviour
{
	[SerializeField]
	private GameObject dispRoot;
	
	[SerializeField]
	private tk2dSlicedSprite bg;
	
	[SerializeField]
	private TextMeshHelper text;

	[NonSerialized]
	public Camera parentCamera;
	
	/// <summary>
	/// Once set by Remove, Update stops placing the background and text, so they are no longer held
	/// to the camera while dispRoot slides away.
	/// </summary>
	private bool isErase;

	public TextMeshHelper Text {
		get {
			return text;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isErase) return;
		// The background spans the full viewport width and the bottom quarter of its height;
		// parentCamera is not serialized, so it must be assigned before the first Update.
		var begin = parentCamera.ViewportToWorldPoint (new Vector3(0.5f,0.25f));

		var end = parentCamera.ViewportToWorldPoint (new Vector3(0.5f,0));
		var left = parentCamera.ViewportToWorldPoint (new Vector3(0,0));
		var right = parentCamera.ViewportToWorldPoint (new Vector3(1,0));

		var pos = parentCamera.ViewportToWorldPoint(new Vector3(0.5f , 0.09f));
		
		bg.dimensions = new Vector2(
                Mathf.Abs(right.x-left.x) ,
                Mathf.Abs(begin.y-end.y)
		);
		
		bg.transform.position = new Vector3(
                (begin.x+end.x)*0.5f ,
				end.y,
                parentCamera.transform.position.z+10
        );
		
		text.transform.position = new Vector3(
                pos.x,
                pos.y,
                parentCamera.transform.position.z+5
        );
	}

	private void DispMessage(string id_str)
	{
		var id = 0;
		// Non-numeric input leaves the current text unchanged; for example, "3" selects message
		// 560 + 2 = 562.
		if (!Int32.TryParse (id_str, out id))
		{
			return;
		}
		text.gameObject.SetActive(true);
		text.SetText (
			GameString.GetString((Message.Common_msg)(560 + (id - 1))));
	}

	private void EraseMessage()
	{
		text.gameObject.SetActive(false);
	}
	
	private void Remove()
	{
		isErase = true;
		iTween.MoveTo (
			dispRoot,
			iTween.Hash (
					"y", dispRoot.transform.position.y - 20,
					"time", 0.5f,
					"easetype", iTween.EaseType.easeInQuad));
	}
}
