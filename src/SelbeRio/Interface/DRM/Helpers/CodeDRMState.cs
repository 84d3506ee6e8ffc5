/*
 * Persists license activation state in a JSON save file named user_info inside the product's save
 * folder. CodeDRMStorage seeds default values when that file is new. getState copies the stored
 * fields into a fresh CodeDRMState, and setState writes them back and flushes to disk.
 */
using System;
using SelbeRio.Data;
using UnityEngine;
using UnityEngine.Assertions;


namespace SelbeRio.Interface.DRM.Helpers{
public class CodeDRMState
{
    public CodeAuthType authType;
    public string key;
    public String ID;
    public string authCode;
    public int lastValidActivation;
}


public class CodeDRMStorage
{
    JSONSaveFile saveFile;
    public CodeDRMStorage()
    {
        saveFile = new JSONSaveFile(ProductConfig.getInstance().SAVEFILE_FOLDER_NAME,"user_info");
        // A new file gets auth type NONE, empty strings and activation value 0, so later reads
        // find every key.
        if(saveFile.newSaveFile)
        {
            saveFile["AuthType"].AsInt = (int) CodeAuthType.NONE;
            saveFile["key"].Value = string.Empty;
            saveFile["id"] = string.Empty;
            saveFile["auth_code"].Value = string.Empty;
            saveFile["activation_date"].AsInt = 0;

            saveFile.flush();
        }
    }

    public CodeDRMState getState()
    {
        CodeDRMState newState = new CodeDRMState();

        newState.authType = (CodeAuthType) saveFile["AuthType"].AsInt;
        newState.key = saveFile["key"].Value;
        newState.ID = saveFile["id"].Value;
        newState.authCode = saveFile["auth_code"].Value;

        // If the integer read of activation_date fails, the value falls back to 0.
        try
        {
             newState.lastValidActivation = saveFile["activation_date"].AsInt;
        }
        catch(Exception e)
        {
           newState.lastValidActivation = 0;
        }

        return newState;
    }

    public void setState(CodeDRMState codeDRMState)
    {
          saveFile["AuthType"].AsInt = (int)codeDRMState.authType;
          saveFile["key"] = codeDRMState.key;
          saveFile["id"] = codeDRMState.ID;
          saveFile["auth_code"] = codeDRMState.authCode;
          saveFile["activation_date"].AsInt = codeDRMState.lastValidActivation;
          // Each setState call reaches disk through flush, not just the in-memory JSON.
          saveFile.flush();
    }
}
}
