/*
 * Click handler that opens a named folder next to the application's data folder in Windows
 * Explorer. With hideInDemo set, it deactivates itself when MainInterface.ownsGame is false.
 */
using UnityEngine;
using System.IO;
using System.Diagnostics;
using SelbeRio.Events;
using SelbeRio.Interface;

public class FolderButton : MonoBehaviour
{
    public string folderName="Resurse";
    public bool hideInDemo = true;

    void Start()
    {
       if(hideInDemo && !MainInterface.ownsGame)
       {
           gameObject.SetActive(false);
       }

       gameObject.GetOrAddComponent<MouseEventSystem>().MouseEvent += doOpenFolder;
    }

    void doOpenFolder(GameObject target, MouseEventType type)
    {
        if(type == MouseEventType.CLICK)
        {
           // The path is the full form of dataPath's parent folder joined with folderName, for
           // example a Resurse folder beside it.
           UnityEngine.Debug.Log(Path.GetFullPath(Application.dataPath+"/..")+"\\"+folderName);

           Process.Start("explorer.exe",Path.GetFullPath(Application.dataPath+"/..")+"\\"+folderName);
        }
    }


}
