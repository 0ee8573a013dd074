/*
 * MonoBehaviour with empty Start and Update, so it adds no behaviour.
 */
using UnityEngine;

using President.Models;
using President.Models.Defs;
using President.Tweening;
using President.Grid;


public class TemporaryEventPanelBuildingModel : MonoBehaviour
{
	void Start()
    {
	
	}
	
	void Update()
    {
	
	}
}
