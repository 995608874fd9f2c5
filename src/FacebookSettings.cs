/*
 * Holds the static AppVersion string; the empty Update adds no behaviour.
 */
using UnityEngine;

public class FacebookSettings : MonoBehaviour
{
    public static string AppVersion = "RALLAVIO001";

    void Update()
    {
    }
}
