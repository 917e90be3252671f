using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks a question: OK calls onOk, Cancel calls onCancel (either may be null), and both hide the
/// window.
/// </summary>
public class PromptWindow : MonoBehaviour
{
	public Text Title_Text;
	public Text Body_Text;

	private Action onOk;
	private Action onCancel;

	public void ShowPromptWindow(string title, string text, Action onOk, Action onCancel)
	{
		Debug.Log("Prompt: " + title + " - " + text);
		Title_Text.text = title;
		Body_Text.text = text;
		this.onOk = onOk;
		this.onCancel = onCancel;
		gameObject.SetActive(true);
	}

	public void OkClicked()
	{
		Debug.Log("Prompt OK");
		// Hidden first, so the callback may show another window.
		Action callback = onOk;
		Close();
		if (callback != null)
		{
			callback();
		}
	}

	public void CancelClicked()
	{
		Debug.Log("Prompt Cancel");
		Action callback = onCancel;
		Close();
		if (callback != null)
		{
			callback();
		}
	}

	void Close()
	{
		onOk = null;
		onCancel = null;
		gameObject.SetActive(false);
	}
}
