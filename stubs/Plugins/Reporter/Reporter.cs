// Stand-in for the "Logs Viewer" asset's Reporter: keeps every log message from the engine
// (Application.logMessageReceived) and, on each GUI pass (OnGUIDraw, forwarded by ReporterGUI),
// prints the entries that arrived since the previous pass.
using System.Collections.Generic;
using UnityEngine;

public class Reporter : MonoBehaviour
{
    readonly List<string> _logs = new List<string>();
    int _shown;
    bool _drawing;

    void Awake() { Application.logMessageReceived += OnLog; }
    void OnDestroy() { Application.logMessageReceived -= OnLog; }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        if (!_drawing) _logs.Add(type + ": " + condition);
    }

    public void OnGUIDraw()
    {
        if (_shown == _logs.Count) return;
        _drawing = true;
        Debug.Log("[Reporter] " + (_logs.Count - _shown) + " new of " + _logs.Count + " entries:\n" + string.Join("\n", _logs.GetRange(_shown, _logs.Count - _shown).ToArray()));
        _drawing = false;
        _shown = _logs.Count;
    }
}
