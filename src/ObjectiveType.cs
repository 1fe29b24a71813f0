/// <summary>
/// What an objective counts.
/// </summary>
public enum ObjectiveType { bounce, coin, gem, jump, longJump, score, time }
