/*
 * Panel subclass whose private Close method hides the panel.
 */
using UnityEngine;
using President;
using President.Views;

public class TutorialPanel : Panel
{
	void Close()
	{
		Hide();
	}
}
