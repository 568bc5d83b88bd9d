/*
 * Controls the authors panel: Escape or the back button hides it by clearing ShowAuthors on the
 * parent's Animator, and the other button handlers open external web pages in the browser.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class AboutMenuController : MonoBehaviour {
	public Animator canvas;
	
	
	// Update is called once per frame
	void Update () {
		// Escape acts only while the canvas Animator has ShowAuthors set, so the key is ignored
		// when the panel is already hidden.
		if(Input.GetKeyUp(KeyCode.Escape) && canvas.GetBool("ShowAuthors")) {
			backToMainMenu();
		}
	}
	
	public void backToMainMenu() {
		fps_Controller.Activate(1.667f);
		transform.parent.GetComponent<Animator>().SetBool("ShowAuthors", false);
	}
	
	public void HeadButton() {
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
	}
	
	public void DesignerButton() {
		Application.OpenURL("https://designer.example/");
	}
	
	public void AudioButton() {
		Application.OpenURL("https://promodj.com/ExampleComposer");
	}
	
	public void CallPromoBB(){
		Application.OpenURL("http://www.promo-partner.example/");
	}
}
