/*
 * Shows a short message at one of three anchors and destroys itself after a delay. SetData must
 * run before Start, because Start activates the anchor that SetData picked. When OpenComplete
 * arrives, which PopMessageAni forwards from a child, Timer waits the given seconds and sets
 * "Close". CloseComplete then destroys the whole message object.
 */
using System;
using System.Collections;
using UN = UnityEngine;
using UI = UnityEngine.UI;

public class PopMessage : UN.MonoBehaviour
{
    UN.GameObject targetObj;

    public UN.GameObject top;
    public UN.GameObject middle;
    public UN.GameObject bottom;
    public UN.GameObject bg;

    public UI.Text message;

    public UN.Animator anim;

    public enum POSITION { TOP, MIDDLE, BOTTOM }

    float time;

    private void Awake()
    {
        bg.SetActive(false);
        message.gameObject.SetActive(false);
    }

    public void SetData(string _message, POSITION _position, float _time = 1f)
    {
        message.font = TextLocalization.GetFont();
        message.text = _message;
        time = _time;

        top.SetActive(false);
        middle.SetActive(false);
        bottom.SetActive(false);

        switch(_position)
        {
            case POSITION.TOP:
                targetObj = top;
                break;
            case POSITION.MIDDLE:
                targetObj = middle;
                break;
            case POSITION.BOTTOM:
                targetObj = bottom;
                break;
        }

        // The background and text move under the chosen anchor and are centered on it, so they
        // show with that anchor.
        bg.transform.SetParent(targetObj.transform);
        message.transform.SetParent(targetObj.transform);

        bg.GetComponent<UN.RectTransform>().anchoredPosition = UN.Vector2.zero;
        message.GetComponent<UN.RectTransform>().anchoredPosition = UN.Vector2.zero;

        anim = targetObj.GetComponent<UN.Animator>();
    }
    
    void Start()
    {
        targetObj.SetActive(true);
    }

    public void OpenComplete()
    {
        StartCoroutine(Timer(time));
    }

    public void CloseComplete()
    {
        UN.Object.Destroy(gameObject);
    }

    IEnumerator Timer(float _time)
    {
        yield return new UN.WaitForSeconds(_time);

        anim.SetTrigger("Close");
    }
}
