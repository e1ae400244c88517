/*
 * Two-state button whose state drives the Animator bool "isOn". SetButton sets the state and the
 * listener without notifying and jumps to the "Normal" or "Disabled" state. ButtonOnOff flips the
 * state, fires "Pressed", then calls the listener with the new value.
 */
using System;
using UN = UnityEngine;

public class OnOffButtonObject : UN.MonoBehaviour
{
    Action<bool> listener;

    public bool isOn = true;

    public void SetButton(bool _isOn, Action<bool> _listener = null)
    {
        isOn = _isOn;
        listener = _listener;

        if (_isOn)
        {
            ButtonOn();
            GetComponent<UN.Animator>().Play("Normal");
        }
        else
        {
            ButtonOff();
            GetComponent<UN.Animator>().Play("Disabled");
        }
    }
    
    //이 함수는 지우지 말아주세요.
    public void ButtonOnOff()
    {
        isOn = !isOn;

        if (isOn)
        {
            ButtonOn();
        }
        else
        {
            ButtonOff();
        }

        GetComponent<UN.Animator>().SetTrigger("Pressed");

        if (listener != null)
        {
            listener(isOn);
        }
    }

    public void ButtonOn()
    {
        GetComponent<UN.Animator>().SetBool("isOn", true);
    }

    public void ButtonOff()
    {
        GetComponent<UN.Animator>().SetBool("isOn", false);
    }
}
