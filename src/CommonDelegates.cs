/// <summary>
/// Callback signatures that take a single float or int and return nothing.
/// </summary>
public delegate void FloatDelegate(float f);

public delegate void IntDelegate(int i);
