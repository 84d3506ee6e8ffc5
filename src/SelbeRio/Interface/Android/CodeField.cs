/*
 * Reformats an InputField's text into dash-separated groups of three characters each time the
 * handler runs, then moves the caret to the end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace SelbeRio.Interface.Android
{
    public class CodeField : MonoBehaviour
    {
        public InputField field;

        public void codeInputChanged(string currentText)
        {
            // Reads field.text, not the currentText argument. Old dashes are stripped first, so
            // reformatting is stable: "abcd-efg" becomes "abcdefg" and then "abc-def-g".
            string desString = field.text;

            desString = desString.Replace("-", string.Empty);

            List<string> desSeq = new List<string>();

            while (desString.Length > 0)
            {
                string nextSubset;

                if (desString.Length >= 3)
                {
                    nextSubset = desString.Substring(0, 3);

                    desString = desString.Substring(3);
                }
                else
                {
                    nextSubset = desString.Substring(0);

                    desString = string.Empty;
                }

                desSeq.Add(nextSubset);
            }

            field.text = string.Join("-", desSeq.ToArray());

            field.MoveTextEnd(false);
        }
    }
}
