/// <summary>
/// Parameterless callback, so subscribers receive only the notification and no data.
/// </summary>
public delegate void OnFullSCreenExitClosedListener();
