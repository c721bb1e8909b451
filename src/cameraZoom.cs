/*
 * Toggles this object between its starting pose and a fixed zoomed-in pose on each right mouse
 * click. Start stores both poses in new GameObjects, and every Update snaps position and rotation
 * to whichever pose the zoomed flag selects.
 */
using System;
using UnityEngine;

[Serializable]
public class cameraZoom : MonoBehaviour
{
    private bool zoomed;
    private Transform oldTrans;
    private Transform newTrans;
    private Vector3 zoomedInCameraVector;
    private Quaternion zoomedInCameraRotation;
    public cameraZoom()
    {
        this.zoomedInCameraVector = new Vector3(0f, 4f, -47f);
        this.zoomedInCameraRotation = Quaternion.identity;
    }
    public virtual void Start()
    {
        // The start pose is copied, so later moves of this transform leave it unchanged.
        this.oldTrans = new GameObject().transform;
        this.oldTrans.position = transform.position;
        this.oldTrans.rotation = transform.rotation;
        this.newTrans = new GameObject().transform;
        this.newTrans.position = this.zoomedInCameraVector;
        this.newTrans.rotation = this.zoomedInCameraRotation;
    }
    public virtual void Update() => zoomedInCheck();
    public virtual void zoomedInCheck()
    {
        // Button 1 is the right mouse button, and each press flips the flag.
        if (Input.GetMouseButtonDown(1)) {
            this.zoomed = !zoomed;
        }
        if (this.zoomed) {
            transform.position = newTrans.position;
            transform.rotation = newTrans.rotation;
        } else {
            transform.position = oldTrans.position;
            transform.rotation = oldTrans.rotation;
        }
    }
    public virtual void Main()
    {
    }
}
