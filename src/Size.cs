/// <summary>
/// The font size of a floating text.
/// </summary>
public enum Size { small, medium, large }
