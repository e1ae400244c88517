/*
 * Forwards OpenComplete and CloseComplete from this child to the PopMessage on its parent object.
 */
using UN = UnityEngine;

public class PopMessageAni : UN.MonoBehaviour {
    

    public void OpenComplete()
    {
        transform.parent.GetComponent<PopMessage>().OpenComplete();
    }

    public void CloseComplete()
    {
        transform.parent.GetComponent<PopMessage>().CloseComplete();
    }
}
