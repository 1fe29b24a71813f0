/// <summary>
/// The four ways an obstacle, gem or bounce can head.
/// </summary>
public enum Direction { up, right, down, left }
