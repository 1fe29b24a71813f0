using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebRequestManager : MonoBehaviour {

    public static WebRequestManager instance;  //Singleton
    public string versionNoURL;  //Version no file 
    public string assetBundleURL;  //Getting asset bundles
    public float fallbackGemFrequency;  //Gem spawn frequency to fall back on
    private float gemFrequencyFromServer; //The gem frequency aquired from the server

    //The gem frequency to use
    //Uses the server value when available, otherwise the fallback
    public float gemFrequency
    {
        get {
            // Zero or below, including the default 0 before any server reply, selects the
            // fallback.
            if (gemFrequencyFromServer > 0)
            {
                return gemFrequencyFromServer;
            }
            return fallbackGemFrequency;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        StartCoroutine(GetVersion());
    }

    //Gets gem frequency from the server
    private IEnumerator GetVersion()
    {
        using WWW versionNoWWW = new WWW(versionNoURL);
        yield return versionNoWWW;
        // The response body is read as a single float with a decimal point; a failed request
        // leaves the fallback.
        if (string.IsNullOrEmpty(versionNoWWW.error))
        {
            gemFrequencyFromServer = float.Parse(versionNoWWW.text, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
