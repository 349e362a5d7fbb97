/*
 * Unity component that activates the assigned network-unreachable object when called; nothing here
 * hides it again.
 */
using UnityEngine;

namespace scene{
	public class ErrorController : MonoBehaviour {

		public GameObject networkNotReachable;

		public void ShowNetworkNotReachable(){
			networkNotReachable.SetActive(true);
		}
	}
}
