/*
 * Component holding only a publicly settable integer index property.
 */
using UnityEngine;

public class SpinnerItem : MonoBehaviour
{
	public int index { get; set; }
}
