/*
 * An advanced login panel that relies entirely on BasicPanel behaviour.
 */
using UnityEngine;

public class PanelAdvancedLogin : President.BasicPanel
{

}
