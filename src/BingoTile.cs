/*
 * Drives one bingo tile. setRule fills its text and images from a Rule and stores its grid index.
 * The first click stamps the tile and reports it to the SheetDumper on the GameController-tagged
 * object, and hovering lights the tile until it is stamped. Sounds play only while SheetDumper.sfx
 * is true.
 */
using UnityEngine;

[System.Serializable]
public class BingoTile : MonoBehaviour {
	public GameObject avatarPic;
	public GameObject classPic;
	public GameObject presText;
	public GameObject ruleText;
	
	public GameObject stamp;
	public GameObject lighty;
	public Vector2 arrIndex;
	
	public AudioClip mouseH;
	public AudioClip mouseD;
	public AudioClip mouseU;
	
	/// <summary>
	/// Once a click sets this, it stays set, so later clicks skip stamping and hovering no longer
	/// lights the tile.
	/// </summary>
	private bool bingoed = false;
	private bool hovering = false;
	
	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
	
	}
	
	public void OnMouseDown() {
		if(!bingoed) {
			bingoed = true;
			GameObject.FindWithTag("GameController").GetComponent<SheetDumper>().stampTile(this.gameObject);
			stamp.active = true;
			if(SheetDumper.sfx)
				GetComponent<AudioSource>().PlayOneShot(mouseD, 1);
		}
	}
	
	public void OnMouseUp() {
		if(SheetDumper.sfx)
			GetComponent<AudioSource>().PlayOneShot(mouseU, 1);
	}
	
	public void OnMouseOver() {
		if(!bingoed)
			lighty.active = true;
		// This guard limits the hover sound to one play per entry, and OnMouseExit resets it.
		if(!hovering) {
			if(SheetDumper.sfx)
				GetComponent<AudioSource>().PlayOneShot(mouseH, 1);
			hovering = true;
		}
	}
	
	public void OnMouseExit() {
		lighty.active = false;
		hovering = false;
	}
	
	public void setRule(Rule rule, Vector2 index) {
		ruleText.GetComponent<TextMesh>().text = rule.text;
		avatarPic.GetComponent<Renderer>().material.mainTexture = rule.presenter.picture;
		classPic.GetComponent<Renderer>().material.mainTexture = rule.presenter.clas.classIcon;
		presText.GetComponent<TextMesh>().text = rule.presenter.name;
		arrIndex = index;
	}
}
