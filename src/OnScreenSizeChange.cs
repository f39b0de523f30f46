/// <summary>
/// Parameterless callback signature; handlers receive no size data and must read dimensions
/// themselves.
/// </summary>
public delegate void OnScreenSizeChange();
