/*
 * Forwards initialization calls in the net namespace to the static state in drop.Web.
 */
using UnityEngine;
using UniRx;

namespace net {
	public class Web
	{
		public static void Initialize() {
			drop.Web.Initialize();
		}

		public static void Terminate() {
			drop.Web.Terminate();
		}

		public static bool IsInitialized() {
			return drop.Web.IsInitialized();
		}
	}
}
