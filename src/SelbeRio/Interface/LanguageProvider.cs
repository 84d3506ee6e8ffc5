/*
 * Exposes the active text table as a public static field that any code can read or replace.
 */
using UnityEngine;
using UnityEngine.UI;


namespace SelbeRio.Interface
{
public class LanguageProvider
{
     ///romanian language is default
   public static ILanguageTable currentLanguage = new RomanianLanguageProvider();

}
}
