/*
 * The constructor starts a coroutine on the given MonoBehaviour. The coroutine sets the shared
 * static State to OK, waits until the end of the frame, raises VersionCheckComplete and sets
 * IsDone.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Events;
using SelbeRio.Interface.InterfacePlayList;

namespace SelbeRio.Interface.Standalone
{
	public class VersionCheck
	{
		
		public UnityAction<VersionCheckState> VersionCheckComplete;
		private const string VERSION_URL_BASE = "http://www.softpublisher.example/VERSIONS/";
		
		/// <summary>
		/// Static, so State can be read without an instance; the latest check to run sets it.
		/// </summary>
		private static VersionCheckState currentState;

		
		private bool m_IsDone;

		public static VersionCheckState State
		{
			get
			{
				return currentState;
			}
		}
		
		public bool IsDone
		{
			get
			{
				return m_IsDone;
			}

			set
			{
				m_IsDone = value;
			}
		}

		public static string updateURL;
		
		public VersionCheck(System.Version currentVersion, string nameOnServer, MonoBehaviour parent)
		{
			currentStandaloneVersion = currentVersion;
			VersionFileName = nameOnServer;
			// The coroutine belongs to parent, so it stops if parent is disabled or destroyed.
			parent.StartCoroutine(doCheckVersion());
		}
		
		string VersionFileName;
		private System.Version currentStandaloneVersion;
		
		IEnumerator doCheckVersion()
		{
			VersionFileName = VersionFileName + "";
			currentStandaloneVersion.ToString();
			currentState=VersionCheckState.OK;

            // The coroutine runs up to here inside the constructor; waiting lets the caller
            // subscribe to VersionCheckComplete before it fires.
            yield return new WaitForEndOfFrame();
            if ( VersionCheckComplete != null)
				VersionCheckComplete(State);
			IsDone = true;
		}
	}
}
