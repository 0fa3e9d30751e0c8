/*
 * Holds a checkpoint's numeric ID, which ghosts read on trigger entry.
 */
using UnityEngine;

public class CheckPointsController : MonoBehaviour
{
    public float cPID;

    public float GetCpID()
    {
        return cPID;
    }
}
