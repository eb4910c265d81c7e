/*
 * Copies the sorting layer name and order set in the Inspector onto this object's MeshRenderer
 * during Awake.
 */
using UnityEngine;

public class SortingLayerExposer : MonoBehaviour {

	public string SortingLayerName = "UI";  
	public int SortingOrder = 0;            

	void Awake()
	{
		gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
		gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
	}
}
