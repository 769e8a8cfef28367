/*
 * Deactivates its object in Awake unless ActiveDebug reports debug mode on.
 */
using UnityEngine;

public class DisableObjWithIos : MonoBehaviour
{
    void Awake()
    {
        if(ActiveDebug.IsDebug <= 0)
        {
            gameObject.SetActive(false);
            return;
        }
    }

}
