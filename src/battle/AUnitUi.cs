/*
 * An empty abstract MonoBehaviour base that adds no members.
 */
using UnityEngine;
using UnityEngine.UI;

namespace battle {
	public abstract class AUnitUi : MonoBehaviour {
	}
}
