/*
 * Shows a panel with one purchase button picked by price and hides it when clicked. Call clears
 * the click flag and shows the object; OnMouseDown sets the flag, and the next Update closes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuyEnoughMoneyController : MonoBehaviour {

	/// <summary>
	/// 所持金が足りない時に表示される、課金ボタンのリスト
	/// 好きなように追加下さい
	/// </summary>
	public List<GameObject> button;

	/// <summary>
	/// 画面をクリックした時に、閉じる動作を行うかどうか
	/// </summary>
	private bool close;

	/// <summary>
	/// 購入したいアイテムの値段を元に、適切なボタンを表示
	/// </summary>
	/// <param name="price">Price.</param>
	public void Call(int price){
		for (int i = 0; i < button.Count; i++) {
			button [i].SetActive (false);
		}
		// A price of 1500 shows button 1; 30000 or more shows none.
		if (price < 1000) {
			button [0].SetActive (true);
		} else if (price < 2000) {
			button [1].SetActive (true);
		} else if (price < 10000) {
			button [2].SetActive (true);		
		} else if (price < 30000) {
			button [3].SetActive (true);				
		}
		// Clears a stale click so Update does not close the panel at once.
		close = false;
		gameObject.SetActive (true);
	}

	/// <summary>
	/// 非表示にする
	/// </summary>
	public void Close(){
		gameObject.SetActive (false);
	}

	void Update(){
		if (close) {
			Close ();
		}
	}

	void OnMouseDown(){
		close = true;
	}
}
