/*
 * A component whose only public method, Disable, does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScreenScene : MonoBehaviour {
	
	public void Disable()
	{
	}
}
