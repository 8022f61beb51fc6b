/*
 * Each Escape press calls OnEscapePressed if a handler is set; if none is set, it opens the GUI
 * object's quit dialog.
 */
using UnityEngine;
using System;

public class DeviceInterfaceManager : MonoBehaviour {

    public Action OnEscapePressed;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (OnEscapePressed != null)
            {
                OnEscapePressed();
            }
            else {
                GameObject.Find("GUI").GetComponent<QuitDialogManager>().LaunchQuitDialog();
            }
        }
    }

}
