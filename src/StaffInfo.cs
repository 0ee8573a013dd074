/*
 * Component exposing an array of TextMesh references, filled in from outside.
 */
using UnityEngine;

public class StaffInfo : MonoBehaviour
{
	public TextMesh[] TextAbilities;
}
