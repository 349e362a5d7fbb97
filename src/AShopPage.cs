/*
 * Base shop page component holding an item prefab; subclasses supply Init.
 */
using UnityEngine;

public abstract class AShopPage : MonoBehaviour
{
	public GameObject itemPrefab;

	public abstract void Init();
}
