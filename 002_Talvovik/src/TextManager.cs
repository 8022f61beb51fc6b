using Talvovik;
using Talvovik.EntitySystem;
using Talvovik.Log;
using System;

public class TextManager 
{
	public TextManager ()
	{
	}


	public static string TrimTexts(string textId)
	{
		// Recursion with GetTranslatedText ends here, because only the part before the first '-'
		// is retried. A lookup without '-' returns empty.
		char[] delim = { '-' };
		//texto premio (o algun texto del estilo "X-0") provicisional
		string[] splitted = textId.Split(delim);
		
		//si ha sido un premio
		if(splitted.Length > 1)
		{
			//debemos borrar la extension correspondiente "@_0"
			return GetTranslatedText(splitted[0]);
		}
		return string.Empty;
	}

	/// <summary>
	/// Returns a text with the given textId and the LocationManager lang
	/// </summary>
	public static string GetTranslatedText(string textId)
	{
		// Throws if no "Texts" entity exists, or if the entry lacks the current language child.
		IEntity textsList = EntitySystem.FindEntity("Texts");
		IEntity textItem =  textsList.FindChild (textId);
		if(textItem != null)
		{
			return textItem.FindChild(LocationManager.GetLang()).Get<IDescription>().Text;
		}
		return TrimTexts(textId);
	}

	/// <summary>
	/// Wraps the specified s to the nearest space.
	/// </summary>
	/// <returns>The wraped <c>s</c>.</returns>
	/// <param name="s">S.</param>
	/// <param name="maxSize">Max size of a line</param>
	public static string WordWrap(string s, int maxSize)
	{
		// A line longer than maxSize is broken at the last space before it. With no space found,
		// the rest is left unwrapped.
		for (int i = maxSize; i < s.Length; ++i)
		{
			int last_space = s.LastIndexOf(" ", i);
			if(last_space >= 0){
				string extra = (last_space + 1) >= s.Length ? string.Empty : s.Substring(last_space + 1);
				//improve real maxsize checking if there's already \n before maxsize
				//mantaining coherence in offset
				int newlinecheck = s.Substring(i - maxSize + 1, maxSize).IndexOf("\n");
				// Either way i skips ahead one line length past the break.
				if(newlinecheck >= 0){
					i = i + newlinecheck + 1;
				}
				else{
					s = s.Substring(0,last_space) + "\n" + extra;
					i = last_space + maxSize;
				}
			}
			else{
				i = s.Length;
			}
		}
		return s;
	}
}
