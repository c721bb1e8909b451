/*
 * Shows every direct child of this object when showWin is called, by walking the transform's
 * children and activating each child's GameObject.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class WinningTextBehaviour : MonoBehaviour
{
    public WinningTextBehaviour()
    {
    }
    public virtual void Start()
    {
    }
    public virtual void Update()
    {
    }
    public virtual void showWin()
    {
        Transform child;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(transform);
        while (enumerator.MoveNext()) {
            object current = enumerator.Current;
            // Any enumerated item that is not already a Transform is coerced to one, so the cast
            // below holds.
            if (!(current is Transform)) {
                current = RuntimeServices.Coerce(current, typeof(Transform));
            }
            child = (Transform)current;
            child.gameObject.SetActive(true);
            UnityRuntimeServices.Update(enumerator, child);
        }
    }
    public virtual void Main()
    {
    }
}
