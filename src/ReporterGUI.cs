/*
 * Forwards each OnGUI call to the Reporter component on the same object, fetched once in Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour {
		private Reporter reporter;
		 void Awake(){
		reporter = gameObject.GetComponent<Reporter>();
	}
    /// <summary>
    /// Draw Reporter input
    /// </summary>
    void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
