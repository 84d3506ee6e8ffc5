/*
 * Component contract: parse a JSON string, then report the listed file names and sizes.
 */
using UnityEngine;

namespace SelbeRio.Interface.Android
{
    [System.Serializable]
    public abstract class IDownloadList : MonoBehaviour
    {
        public abstract string[] getFileNames();
        public abstract int[] getFileSizez();

        public abstract void parse(string json);
        
    }

}
