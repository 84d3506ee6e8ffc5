/*
 * ActivationResult is the plain shape of the activation server's JSON reply, filled by JsonUtility
 * in Activator and CodeDRM.
 */
using UnityEngine;

namespace SelbeRio.Interface.DRM.Helpers
{
	public class ActivationResult
	{
		public ActivationResult()
		{}
		public bool error;
		public bool activated;
		public int id;
        public string metadata;
	}
}
