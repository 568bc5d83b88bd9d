/*
 * Hides every child of subMagazines, then shows only the chosen one.
 */
using UnityEngine;

public class ChooseSubMagazine : MonoBehaviour
{
	public Transform subMagazines;

	public void OpenSubMagazine(GameObject subMagazine)
	{
		for (int i = 0; i < this.subMagazines.childCount; i++)
		{
			this.subMagazines.GetChild(i).gameObject.SetActive(false);
		}
		// Activated last, so it stays visible even if it is one of those children.
		subMagazine.gameObject.SetActive(true);
	}
}
