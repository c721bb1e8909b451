/*
 * Holds a class name and an icon, which tiles display for presenters.
 */
using UnityEngine;

[System.Serializable]
public class Class {
	public string className;
	public Texture2D classIcon;
}
