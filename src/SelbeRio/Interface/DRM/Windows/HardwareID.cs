/*
 * Builds a Windows hardware fingerprint by running wmic for the CPU name, disk serial numbers,
 * video controller name, memory chip capacity and product UUID, then concatenating the results.
 * Each query starts a hidden child process. Its output lines are trimmed, the header line is
 * dropped, and the remaining lines are Base64-encoded and comma-joined. Every getID call therefore
 * starts five processes in turn and blocks on each.
 */
using System;
using SelbeRio.Interface.DRM.Helpers;
using UnityEngine;
using UnityEngine.Assertions;



namespace SelbeRio.Interface.DRM.Windows
{
public class HardwareID : IPlatformID
{
    public HardwareID()
    {
    }

    public string getID()
    {

        string deviceId = string.Empty;

        deviceId += this.getWMIInfo("CPU", "Name") + ";";
        deviceId += getWMIInfo("DiskDrive", "SerialNumber") + ";";
        deviceId += getWMIInfo("path Win32_VideoController", "Name") + ";";
        deviceId += getWMIInfo("MemoryChip", "Capacity");
        deviceId += getWMIInfo("csproduct", "UUID");

        return deviceId;
    }




    string getWMIInfo(string devName, string propName)
    {
        string toReturn = string.Empty;

        string wmicPathString = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);

        System.Diagnostics.ProcessStartInfo start =
        new System.Diagnostics.ProcessStartInfo(System.IO.Path.Combine(wmicPathString, "wbem\\wmic.exe"));

        start.CreateNoWindow = true;
        // devName may itself carry a class path, so the video query runs as "path
        // Win32_VideoController GET Name".
        start.Arguments = devName + " GET " + propName;
        start.UseShellExecute = false;
        start.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
        start.RedirectStandardOutput = true;

        System.Diagnostics.Process myProcess = System.Diagnostics.Process.Start(start);

        myProcess.WaitForExit();

        string line = string.Empty;

        System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();

        while ((line = myProcess.StandardOutput.ReadLine()) != null)
        {
            // Blank lines and the header line, which starts with the property name, are skipped.
            // With two disks this yields two encoded serials joined by a comma.
            if (!string.IsNullOrEmpty(line.Trim())&&!line.Trim().StartsWith(propName))
            {
                values.Add(Base64Encode(line.Trim()));
            }
        }

        toReturn = String.Join(",",values.ToArray());

        return toReturn;
    }

    private string Base64Encode(string plainText)
     {
         var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
         return Convert.ToBase64String(plainTextBytes);
     }

    public CodeAuthType getAuthType()
    {
        return CodeAuthType.HW_ID;
    }
}
}
