/*
 * At Awake it sets full screen, publishes itself as the static instance and destroys the reporter
 * object; at Start it makes the UUID, initializes audio, connects through GPGSManager via the
 * instance, then loads the loading scene.
 */
using UnityEngine;

/// <summary>
/// 스플래쉬 씬을 로드할 시, SPlashSceneManager를 통해 제어한다.
/// </summary>
public class SplashSceneManager : CommonSceneManager
{
    public Animator prologueAni;

    public GameObject reporter;

    private static SplashSceneManager _instance;

    public static SplashSceneManager instance
    {
        get
        {
            return _instance;
        }

        set
        {
            _instance = value;
        }
    }

    private void Awake()
    {
        Screen.fullScreen = true;

        instance = this;
        Object.Destroy(reporter);
    }

    private void Start()
    {
        NetworkAPI.MakeUUID();
        AudioManager.instance.Init();

        instance.InitGPGS();

        GameSceneManager.LoadScene(GameSceneManager.TYPE.LOADING);
    }

    public void InitGPGS()
    {
        GPGSManager.instance.Connect();
    }
}
