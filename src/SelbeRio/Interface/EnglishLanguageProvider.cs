/*
 * English ILanguageTable that maps fixed labels to user-facing messages about video downloads and
 * license key checks. All texts are added once in the constructor, so a duplicate label there
 * would throw from Dictionary.Add.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRio.Interface
{
public class EnglishLanguageProvider : ILanguageTable
{
    private Dictionary<string,string> texts;

    public EnglishLanguageProvider()
    {
        texts = new Dictionary<string, string>();
        
        texts.Add("NO_SPACE","Not enough free storage space, they will not work. Please restart the app to try again.");
        texts.Add("VIDEO_ERROR","An error occurred while downloading the videos, they will not work. Please restart the app to try again.");
        texts.Add("VIDEO_COULD_NOT_VERIFY","Could not connect to the internet to download the videos, they will be unavailable. Please restart the app to try again.");
        texts.Add("VIDEO_CEHCK_NOT_RUN","Please restart the app to start downloading the videos.");
        texts.Add("INVALID_KEY","Invalid license key.");
        texts.Add("KEY_ERROR_OCCURED","Error occurred while validating your license key. Check your internet connection and try again.");
        texts.Add("KEY_DEMO_OCCURED","Your license key is either invalid or was used already.");
        texts.Add("PLEASE_WAIT","Verifying your license key. Please wait...");
        // These entries begin with a space and end right after "Additional information: ", so they
        // fit between a preceding message and detail text appended after them.
        texts.Add("KEY_ERROR_CODE_0"," (Error: 0)\nAdditional information: ");
        texts.Add("KEY_ERROR_CODE_1"," (Error: 1)\nAdditional information: ");
        texts.Add("KEY_ERROR_CODE_2"," (Error: 2)\nAdditional information: ");
        texts.Add("KEY_ERROR_CODE_3"," (Error: 3)\nAdditional information: ");
        texts.Add("VIDEO_DOWNLOAD_CHECK","Verifying files...");
        texts.Add("VIDEO_DOWNLOADING","Downloading files...");
    }

    public string getText(string label)
    {
        // An unknown label logs a warning and returns an empty string instead of throwing, so a
        // missing text shows up as blank.
        if(!texts.ContainsKey(label))
        {
              Debug.LogWarning("Invalid language label!");
              return string.Empty;
        }

        return texts[label];
    }
}
}
