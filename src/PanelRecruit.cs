/*
 * Marked obsolete with error set, so any use of PanelRecruit fails to compile.
 */
using System;

[Obsolete("obsolete", true)]
public class PanelRecruit : Panel {}
