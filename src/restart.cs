/*
 * Clicking this object's collider reloads the currently loaded scene from its start.
 */
using System;
using UnityEngine;

[Serializable]
public class restart : MonoBehaviour
{
    public restart()
    {
    }
    public virtual void OnMouseDown() => Application.LoadLevel(Application.loadedLevel);
    public virtual void Main()
    {
    }
}
