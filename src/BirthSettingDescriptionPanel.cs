/*
 * A panel type with no members of its own; all behaviour comes from Panel.
 */
using UnityEngine;

using President;

public class BirthSettingDescriptionPanel : Panel
{
}
