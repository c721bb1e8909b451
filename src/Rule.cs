/*
 * Pairs rule text with its presenter, and setRule draws a tile from both.
 */
using UnityEngine;

[System.Serializable]
public class Rule {
	public Presenter presenter;
	public string text;
}
