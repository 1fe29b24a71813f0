/// <summary>
/// Why gems were added, reported with the wallet update.
/// </summary>
public enum AddReason { ad, Gameplay, gift, IAP }
