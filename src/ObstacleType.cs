/// <summary>
/// What an obstacle is; harmless, the zero value, is destroyed by any obstacle it touches.
/// </summary>
public enum ObstacleType { harmless, hazard, cloud, whiteCloud, balloon, plane, rocket }
