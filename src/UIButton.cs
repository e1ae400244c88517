/*
 * Slides a panel between its resting position, anchoredPosition zero, and the offset given by
 * hidePosition, using iTween over 0.2 seconds. Init animates only when the on/off state changes;
 * otherwise it just sets the active state.
 */
using UnityEngine;

public class UIButton : MonoBehaviour
{
    [HideInInspector] public bool isOn;

    public RectTransform hidePosition;

    public virtual void Init(bool _isOn, GameSceneManager.TYPE scene = GameSceneManager.TYPE.NONE)
    {
        if (isOn == _isOn)
        {
            if (isOn)
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            isOn = _isOn;
            if (isOn)
            {
                gameObject.SetActive(true);

                // Measures the world position at rest, jumps to the hidden offset and tweens back
                // to the measured point.
                RectTransform trans = GetComponent<RectTransform>();
                trans.anchoredPosition = Vector2.zero;
                Vector3 worldPosition = trans.gameObject.transform.position;
                trans.anchoredPosition = hidePosition.anchoredPosition;
                
                iTween.MoveTo(trans.gameObject, iTween.Hash("position", worldPosition, "easetype", "easeInOutBack", "time", 0.2f));
            }
            else
            {
                // Measures the hidden world position, snaps back to rest and tweens out; iTween's
                // oncomplete then calls OnMoveComplete, which deactivates the object.
                RectTransform trans = GetComponent<RectTransform>();
                trans.anchoredPosition = hidePosition.anchoredPosition;
                Vector3 worldPosition = trans.gameObject.transform.position;
                trans.anchoredPosition = Vector2.zero;
                
                iTween.MoveTo(trans.gameObject, iTween.Hash("position", worldPosition, "easetype", "easeInOutBack", "oncomplete", "OnMoveComplete", "time", 0.2f));
            }
        }
    }
    public void OnMoveComplete()
    {
        gameObject.SetActive(false);
    }

}
