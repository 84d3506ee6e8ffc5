/*
 * Abstract base for a license backend. Subclasses implement Initialize and the two queries, report
 * results through the two bool events, and keep the public supported and purchased flags.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Assertions;



namespace SelbeRio.Interface.DRM.Helpers
{
[Serializable]
public abstract class DRMBackEnd
{

     public bool supported = false;
     public bool purchased = false;

     public abstract event UnityAction<bool> SuportStatusUpdated;
     public abstract event UnityAction<bool> PurchaseStatusUpdated;

     public abstract void Initialize();

     public abstract void QuerySupport();

     public abstract void QueryPurchaseStatus();
}
}
