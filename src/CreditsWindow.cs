/*
 * Credits window that replaces the "Version-" marker in its info text with the application version
 * whenever it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsWindow : BaseWindow
{
	[SerializeField] GameObject PC_Menu;
	[SerializeField] Text _infoText;

	public override void Close()
	{
		base.Close();
	}
	
	public void OnEnable()
	{
		_infoText.text = _infoText.text.Replace("Version-", "Version: " + Application.version);
	}
}
