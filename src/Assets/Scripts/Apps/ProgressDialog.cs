/*
 * Shows a reusable progress or message dialog. SummonPopup shows only a title with the back button
 * drawn at double scale. UpdateProgressDialog shows the bar and a status line, and reveals the
 * back button only once progress reaches 1. Both call StartupCall first, and the back button
 * closes the dialog through RemoveDBProgress, which calls ShutdownCall.
 */
using UnityEngine;
using TMPro;

using UnityEngine.UI;

public class ProgressDialog : App{
	//Objects
	private GUIObject progressDialog;
	private TextMeshProUGUI progressText;
	private TextMeshProUGUI progressTitle;
	private RectTransform progressBar;
	private RectTransform progressBG;
	private RectTransform progressBackRect;
	private Button progressBack;

	public override void StartCall(WordCrow wc){
		base.StartCall(wc);
		progressBack.onClick.AddListener(()=>{
			RemoveDBProgress();
		});
	}

	public override void AssignObjects(){
		for(int i=0; i<objects.Count; i++){
			GUIObject go = objects[i];
			switch(go.name){
				case "ProgressDialog":
				progressDialog = go;
				progressBar = progressDialog.rects[1];
				progressText = progressDialog.texts[1];
				progressTitle = progressDialog.texts[0];
				progressBack = progressDialog.buttons[0];
				progressBG = progressDialog.rects[2];
				progressBackRect = progressDialog.rects[3];
				break;
			}
		}
	}

	public override void SummonPopup(string text){
		StartupCall();
		progressDialog.Active(true);
		progressTitle.SetText(text);
		progressText.SetText("");
		progressBG.gameObject.SetActive(false);
		progressBack.gameObject.SetActive(true);
		progressBackRect.localScale = new Vector3(2,2,2);
	}

	public override void UpdateProgressDialog(string txt, float perc, string title="Generating Database..."){
		StartupCall();
		progressDialog.Active(true);
		progressBG.gameObject.SetActive(true);
		progressText.SetText(txt);
		progressTitle.SetText(title);
		// The bar is drawn by x-scale, so perc is clamped; 1.4 becomes a full bar and -0.2 an
		// empty one.
		perc = Mathf.Clamp(perc,0.0f,1.0f);
		progressBar.localScale = new Vector3(perc,1.0f,1.0f);
		if(perc<1.0f){
			progressBack.gameObject.SetActive(false);
		}
		else{
			// Resets the double scale that SummonPopup may have left on the back button.
			progressBackRect.localScale = Vector3.one;
			progressBack.gameObject.SetActive(true);
		}
	}

	public override void RemoveDBProgress(){
		progressDialog.Active(false);
		ShutdownCall();
	}
}
