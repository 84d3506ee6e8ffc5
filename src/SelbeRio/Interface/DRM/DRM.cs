/*
 * DRM works through its backends in order. For the current backend it calls Initialize and
 * QuerySupport, asks for purchase status when the backend is supported, and moves to the next
 * backend when either answer is negative. A purchase sets OwnsFullVersion true and loads the
 * Interface scene. Running out of backends sets it false and loads the same scene. Only a CodeDRM
 * backend is listed.
 */
using UnityEngine;

using SelbeRio.Interface.DRM.Helpers;
using SelbeRio.Data;

namespace SelbeRio.Interface.DRM
{
	public class DRM:MonoBehaviour
	{
		DRMBackEnd[] availableBackends = new DRMBackEnd[0];
		int currentBackendIndex = 0;


		void Start()
		{
            // Built in Start because CodeDRM needs this MonoBehaviour to run its HTTP coroutines.
            availableBackends = new DRMBackEnd[]
            {
                new CodeDRM(this)
            };
			// Handlers are attached before the first QuerySupport call, because CodeDRM raises its
			// events synchronously.
			foreach(DRMBackEnd backend in availableBackends)
			{
				backend.SuportStatusUpdated += Backend_SuportStatusUpdated;
				backend.PurchaseStatusUpdated += Backend_PurchaseStatusUpdated;
			}
            
            availableBackends[0].Initialize();
            availableBackends[0].QuerySupport();
		}

		private void Backend_PurchaseStatusUpdated(bool purchased)
		{
			if(purchased == true)
			{
                Data.SaveDataManager.getInstance().OwnsFullVersion = true;
				loadInterface();
			}
			else
			{
				moveToNext();
			}
		}

		private void Backend_SuportStatusUpdated(bool supported)
		{
			if(supported == false)
			{
				moveToNext();
			}
			else
			{
				// Uses currentBackendIndex, so after moveToNext the newly selected backend is
				// queried.
				availableBackends[currentBackendIndex].QueryPurchaseStatus();
			}
		}

		void moveToNext()
		{
			currentBackendIndex++;
			if(currentBackendIndex < availableBackends.Length)
			{
				availableBackends[currentBackendIndex].Initialize();
				availableBackends[currentBackendIndex].QuerySupport();
			}
			else
			{
                Data.SaveDataManager.getInstance().OwnsFullVersion = false;
				loadInterface();
			}
		}

		void loadInterface()
		{
			// While the Navigator is still loading the DRM scene, this retries every 0.1 s through
			// Invoke by method name.
			if(Navigation.Navigator.getInstance().isLoading && Navigation.Navigator.getInstance().sceneToLoad == "DRM")
			{
				Invoke("loadInterface",0.1f);
				return;
			}
			Navigation.Navigator.getInstance().LoadLevel("Interface");
		}


	}

}
