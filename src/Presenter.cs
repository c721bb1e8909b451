/*
 * Holds a presenter's name, class and picture, all of which a tile shows.
 */
using UnityEngine;

[System.Serializable]
public class Presenter {
	public string name;
	public Class clas;
	public Texture2D picture;
}
