using System;
using UnityEngine;

public class Controllers : MonoBehaviour
{
    /// <summary>
    /// None is the default, and it stays None when no joystick name matches.
    /// </summary>
    public enum ControllerTypeID
    {
        None,
        DualShock,
        XBox
    }

    public ControllerTypeID ControllerType;
    public static Controllers Instance { get; private set; }

    private void Awake()
    {
        // Only the first instance survives; a duplicate removes its own component and leaves its
        // GameObject alive.
        if (Instance != null && Instance != this)
        {
            // Another Manager exists, so destroy this one
            Destroy(this);
            return;
        }

        // Set the static refernece
        Instance = this;
    }


    // Start is called before the first frame update
    void Start()
    {
        var joystickNames = Input.GetJoystickNames();

        // With several controllers connected, the last matching name decides the type.
        foreach (var s in joystickNames)
        {
            Debug.Log("Controller: " + s);
            if (s.Contains("DUALSHOCK") || s.Contains("Wireless Controller"))
                ControllerType = ControllerTypeID.DualShock;
            else if (s.Contains("360"))
                ControllerType = ControllerTypeID.XBox;
        }
    }
}
