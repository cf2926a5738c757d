/*
 * Delegates that build a ControlState, or take an old and new state Type.
 */
using System;

public delegate ControlState ControlStateCreateMethod();

public delegate void ControlStateMethod(Type cSOld, Type cSNew);
