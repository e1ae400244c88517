/*
 * Calls PreferenceManager.InitSetDefault on Awake; its buttons call
 * GameSceneManager.GoPreviewScene or PreferenceManager.SetDefaultValue.
 */
using UN = UnityEngine;

public class PreferenceScene : UN.MonoBehaviour
{
    private void Awake()
    {
        PreferenceManager.InitSetDefault();
    }

    public void OnBtnSelect_Back()
    {
        GameSceneManager.GoPreviewScene();
    }

    public void OnBtnSelect_SetDefaultValue()
    {
        PreferenceManager.SetDefaultValue();
    }
}
