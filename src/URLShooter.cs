/*
 * Opens the address in URL with Application.OpenURL when this object's collider receives a mouse
 * click.
 */
using System;
using UnityEngine;

[Serializable]
public class URLShooter : MonoBehaviour
{
    public string URL;
    public URLShooter()
    {
    }
    public virtual void Start()
    {
    }
    public virtual void Update()
    {
    }
    public virtual void OnMouseDown() => Application.OpenURL(this.URL);
    public virtual void Main()
    {
    }
}
