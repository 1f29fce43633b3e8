/*
 * Adds each logged message as a new line to an on-screen Text, reached through the static instance
 * set in Awake; with no Text, Log does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* Just a console for errors
*
*/
public class DebugController : MonoBehaviour
{
    public Text log;

    public static DebugController instance;

    private void Awake()
    {
        instance = this;
    }

    public void Log(string text)
    {

        if(log != null)
        {
            log.text = log.text + text + "\n";
        }
        
    }
}
