/*
 * Unity-serializable record of an integer target plus separate iOS and Android keys.
 */
using UnityEngine;

[System.Serializable]
public class Achievement 
{
	public int target;
	public string iosKey;
	public string androidKey;


}
