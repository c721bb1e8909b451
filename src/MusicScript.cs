using UnityEngine;

[System.Serializable]
public class MusicScript : MonoBehaviour {
	
	public Texture2D On;
	public Texture2D Off;
	public bool state;

	// Use this for initialization
	public void Start () {
	}
	
	// Update is called once per frame
	public void Update () {
		// The texture is reapplied each frame, so the toggle's look always follows state.
		if(state)
			GetComponent<Renderer>().material.mainTexture = On;
		else
			GetComponent<Renderer>().material.mainTexture = Off;
	}
	
	/// <summary>
	/// Each click flips state and pushes it to the shared music flag.
	/// </summary>
	public void OnMouseDown() {
		state = !(state);
    	SheetDumper.music = state;
	}
}
