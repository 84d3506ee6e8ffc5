using System;
using UnityEngine;
using SelbeRio.Interface.DRM.Helpers;
using SelbeRio.Interface.DRM.Windows;

namespace SelbeRio.Interface.DRM
{
public class IDProvider
{
      static IDProvider instance = null;
      IPlatformID[] iders = new IPlatformID[0];

      IDProvider()
      {
          instance = this;
      }

      public static IDProvider getInstance()
      {
          if(instance == null)
          {
             new IDProvider();
          }

          return instance;
      }

      public string getID(CodeAuthType authType)
      {
          foreach (IPlatformID ider in iders)
          {
              if(ider.getAuthType() == authType)
              {
                 return ider.getID();
              }
          }

          throw new Exception("Invalid ider?");
      }

      public string getHighestOrderID()
      {
          for(int i=iders.Length-1;i>=0;i--)
          {
              string newID = iders[i].getID();

              if(!string.IsNullOrEmpty(newID))
              {
                 return newID;
              }
          }

          return string.Empty;
      }

      public CodeAuthType getHighestOrderType()
      {
          for(int i=iders.Length-1;i>=0;i--)
          {
              string newID = iders[i].getID();

              if(!string.IsNullOrEmpty(newID))
              {
                 return iders[i].getAuthType();
              }
          }

          return CodeAuthType.NONE;
      }

      public bool createIDers()
      {
          #if UNITY_ANDROID && !UNITY_EDITOR

          iders = new IPlatformID[1];
          iders[0] = new AndroidID();
           #elif(UNITY_WINDOWS || UNITY_EDITOR)

            iders = new IPlatformID[1];
            iders[0] = new HardwareID();

          #endif

          return true;
      }
}
}
