/*
 * Drives a TextMesh label with word wrapping and fading colour. SetText and SetTextLocalized turn
 * spaces into line breaks once a line runs past LimitSymbolsWidth. Colour and visibility calls
 * only set the target CurrentColor and wake the component. Update then steps the rendered colour
 * toward that target and goes idle when it matches, switching the renderer off once fully
 * transparent.
 */
using UnityEngine;

public class H_UI_label : MonoBehaviour
{
	public string TextKeyID;
	/// <summary>
	/// Zero or less turns wrapping off.
	/// </summary>
	public int LimitSymbolsWidth;
	
	public TextMesh AUTO_myRender;
	/// <summary>
	/// Colour captured in Awake; Sys_Show restores its alpha.
	/// </summary>
	Color AUTO_StartColor;
	
	Color CurrentColor;
	/// <summary>
	/// While false, Sys_Show does nothing, so a label hidden through SetVisible ignores later show
	/// calls.
	/// </summary>
	bool Visible;

	public bool StartVisiblity = true;
	
	public void SetText(string Text)
	{
		// With width 5, "aa bb cc" passes the limit at the space at index 5, which becomes '\n',
		// giving "aa bb\ncc". A word longer than the width with no earlier space stays unbroken.
		if(LimitSymbolsWidth>0)
		if(Text.Length > LimitSymbolsWidth)
		{
			int LastSpace = -1;
			int CalcSimbolBeforeN = 0;
			for(int i=0; i<Text.Length;i++)
			{
				CalcSimbolBeforeN++;
				if(Text[i] == '\n')
				{
					CalcSimbolBeforeN = 0;
					LastSpace = -1;
				}
				else if(Text[i] == ' ')
				{
					LastSpace = i;
				}
				
				if(CalcSimbolBeforeN > LimitSymbolsWidth && LastSpace != -1)
				{
					Text = Text.Insert(LastSpace, "\n");
					Text = Text.Remove(LastSpace+1, 1);
					
					// The loop's i++ resumes just after the new line break, with the count
					// restarted.
					i = LastSpace;
					
					CalcSimbolBeforeN = 0;
					LastSpace = -1;
				}
			}
		}
		AUTO_myRender.text = Text;
	}
	/// <summary>
	/// Stores the key and wraps the localized string the same way SetText does.
	/// </summary>
	public void SetTextLocalized(string locID)
	{
        TextKeyID = locID;
        string value = H_Localization.GetTextLang(locID, string.Empty);
	    if (LimitSymbolsWidth > 0)
	        if (value.Length > LimitSymbolsWidth)
	        {
	            int LastSpace = -1;
	            int CalcSimbolBeforeN = 0;
	            for (int i = 0; i < value.Length; i++)
	            {
	                CalcSimbolBeforeN++;
	                if (value[i] == '\n')
	                {
	                    CalcSimbolBeforeN = 0;
	                    LastSpace = -1;
	                }
	                else if (value[i] == ' ')
	                {
	                    LastSpace = i;
	                }

	                if (CalcSimbolBeforeN > LimitSymbolsWidth && LastSpace != -1)
	                {
	                    value = value.Insert(LastSpace, "\n");
	                    value = value.Remove(LastSpace + 1, 1);

	                    i = LastSpace;

	                    CalcSimbolBeforeN = 0;
	                    LastSpace = -1;
	                }
	            }
	        }
	    AUTO_myRender.text = value;
	}
	
	void Awake()
	{
	    if (transform.parent != null && transform.parent.GetComponent<H_UI_image>() != null)
	    {
	        // Takes its start visibility from a parent H_UI_image when there is one.
	        StartVisiblity = transform.parent.GetComponent<H_UI_image>().StartVisiblity;
	    }
		AUTO_myRender = GetComponent<TextMesh>();
		CurrentColor = AUTO_StartColor = AUTO_myRender.color;
		CurrentColor.a = 0f;
		AUTO_myRender.color = CurrentColor;
		
		Visible = StartVisiblity;
		
		if(TextKeyID.Length>0)
		{
			SetTextLocalized(TextKeyID);
		}
		// The label starts transparent with its renderer off, so even with StartVisiblity true
		// nothing appears until Sys_Show.
		GetComponent<Renderer>().enabled = false;
		
	}
	public void SetColor(Color newColor)
	{
		// Keeps the current target alpha so a colour change does not alter visibility.
		newColor.a = CurrentColor.a;
		CurrentColor = newColor;
		
		if(GetComponent<Renderer>().enabled)
			enabled = true;
	}
	public void SetColorAndAlpha(Color newColor)
	{
		CurrentColor = newColor;
		
		if(GetComponent<Renderer>().enabled)
			enabled = true;
	}
	
	public Color GetColor()
	{
		return CurrentColor;	
	}
	public Color GetStartColor()
	{
		return AUTO_StartColor;	
	}
	public void SetVisible(bool Set)
	{
		Visible = Set;
		if(Set)
		{
			Sys_Show();
		}
		else
		{
			Sys_Hide();
		}
	}
	public void Sys_Show()
	{
	    if (Visible)
	    {
	        GetComponent<Renderer>().enabled = true;
	        CurrentColor.a = AUTO_StartColor.a;
	        enabled = true;
	    }
	}
	/// <summary>
	/// Only zeroes the target alpha; Update turns the renderer off once the fade arrives.
	/// </summary>
	public void Sys_Hide()
	{
		CurrentColor.a = 0f;
		
		if(GetComponent<Renderer>().enabled)
			enabled = true;
	}
	public bool GetVisible()
	{
		return Visible;	
	}
	void Update()
	{
		Color StartC = AUTO_myRender.color;
		
		// Each channel has its own rate, so hue and alpha settle at different times.
		H_math.FadeTF(ref StartC.r, CurrentColor.r, 3.2f);
		H_math.FadeTF(ref StartC.g, CurrentColor.g, 2.8f);
		H_math.FadeTF(ref StartC.b, CurrentColor.b, 2.4f);
		H_math.FadeTF(ref StartC.a, CurrentColor.a, 3.5f);
		
		AUTO_myRender.color = StartC;
		
		
		// Needs exact equality on all four channels before Update disables itself.
		if(StartC == CurrentColor)
		{
			if(CurrentColor.a == 0f)
				GetComponent<Renderer>().enabled = false;
			enabled = false;	
		}
	}
}
