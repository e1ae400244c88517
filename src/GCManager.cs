/*
 * Holds a single GCManager component for Game Center login state. The instance getter creates a
 * GameObject with the component when none exists, and Awake, which Unity runs during AddComponent,
 * stores it.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;

public class GCManager : MonoBehaviour
{
    public bool isLoggedIn;
    public bool bLoginComplete;

    static GCManager _instance = null;

    public static event System.Action<bool> ActionLogin = delegate { };

    string gcID = string.Empty;
    string gcName = string.Empty;


    public bool bLogin { get; set; }

    void Awake() { _instance = this; }

    public static GCManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("GCManager");
                go.AddComponent<GCManager>();
            }
            return _instance;
        }
    }
}
