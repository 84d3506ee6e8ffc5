/*
 * Romanian ILanguageTable: the constructor fills a fixed label-to-text dictionary, and getText
 * looks texts up by label.
 */
using System.Collections.Generic;
using UnityEngine;
using SelbeRio.Interface;

namespace SelbeRio.Interface
{
public class RomanianLanguageProvider : ILanguageTable 
{

	/// <summary>
	/// Labels must be unique, because Dictionary.Add throws on a duplicate key; callers must use
	/// each label exactly as spelled here, including VIDEO_CEHCK_NOT_RUN.
	/// </summary>
	Dictionary<string,string> texts;

	public RomanianLanguageProvider()
	{
		texts = new Dictionary<string, string>();
		texts.Add("NO_SPACE","Nu ați avut destul spațiu pentru a descărca animațiile, acestea vor fi indisponibile. Vă rugăm să reporniți aplicația pentru a reîncerca.");
		texts.Add("VIDEO_ERROR","S-a produs o eroare la descărcarea animațiilor, acestea vor fi indisponibile. Vă rugăm să reporniți aplicația pentru a reîncerca.");
		texts.Add("VIDEO_COULD_NOT_VERIFY","Nu aveți conexiune la internet pentru a descărca animațiile, acestea vor fi indisponibile. Vă rugăm să reporniți aplicația pentru a reîncerca.");
		texts.Add("VIDEO_CEHCK_NOT_RUN","Vă rugăm să reporniți aplicația pentru a descărca animațiile.");

		//BuyBox
		texts.Add("INVALID_KEY","Codul introdus este greșit.");
		texts.Add("KEY_ERROR_OCCURED","S-a produs o eroare la validarea codului. Verificați conexiunea la internet și încercați din nou.");
		texts.Add("KEY_DEMO_OCCURED","Codul introdus este greșit sau a fost folosit deja.");
		texts.Add("PLEASE_WAIT","Codul se verifică, vă rugăm să așteptați...");
		// The error-code texts start with a space and end with an open label, because BuyBox
		// places them between its message and the activator's meta text.
		texts.Add("KEY_ERROR_CODE_0"," (Cod eroare: 0)\nInformații suplimentare: ");
		texts.Add("KEY_ERROR_CODE_1"," (Cod eroare: 1)\nInformații suplimentare: ");
		texts.Add("KEY_ERROR_CODE_2"," (Cod eroare: 2)\nInformații suplimentare: ");
		texts.Add("KEY_ERROR_CODE_3"," (Cod eroare: 3)\nInformații suplimentare: ");

		//DRM
		texts.Add("VIDEO_DOWNLOAD_CHECK","Se verifică fișierele...");
		texts.Add("VIDEO_DOWNLOADING","Se descarcă animațiile...");
	}

	public string getText(string label)
	{
		// An unknown label logs a warning and returns an empty string instead of throwing, so the
		// UI shows blank text.
		if ( !texts.ContainsKey(label))
		{
			Debug.LogWarning("Invalid language label!");
			return string.Empty;
		}
		return texts[label];
	}

}
}
