/*
 * Widens the attached camera's field of view on screens that are taller, relative to their width,
 * than a 1334x750 reference, so the reference width stays in view.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraScale : MonoBehaviour
{
    void Start()
    {
        int fWidth = 1334;
        int fHeight = 750;

        int nNewHeight;
        if (Screen.height * 1.0f /Screen.width > fHeight * 1.0f / fWidth)
        {
            // Example: a 1334x1000 screen gives 1000 here, so the scale is 1000/750 and the field
            // of view grows by a third.
            nNewHeight = Mathf.RoundToInt(fWidth * 1.0f / Screen.width * Screen.height);
        }
        else
        {
            nNewHeight = fHeight;
        }

        Camera cameraObj = GetComponent<Camera>();
        float scale = Convert.ToSingle(nNewHeight) / fHeight;

        cameraObj.fieldOfView = cameraObj.fieldOfView * scale;
    }
}
