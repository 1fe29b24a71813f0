// Stand-in for the Reporter in-game log viewer: it keeps the log lines; its draw pass has no
// screen here, so it counts the passes and the lines it would show.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public List<string> logs = new List<string>();
    public int drawPasses;
    public int linesShown;

    private void OnEnable()
    {
        Application.logMessageReceived += Keep;
    }

    private void OnDisable()
    {
        Application.logMessageReceived -= Keep;
    }

    private void Keep(string condition, string stackTrace, LogType type)
    {
        logs.Add(condition);
    }

    public void OnGUIDraw()
    {
        drawPasses++;
        linesShown = logs.Count;
    }
}
