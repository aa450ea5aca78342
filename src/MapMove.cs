using UnityEngine;

// Movimento della mappa: tells the detailed map each frame whether the map is moving
public class MapMove : MonoBehaviour
{
	public MapDetail mapDetail;

	private Vector3 lastPosition;

	void Update()
	{
		mapDetail.isMapMoving(transform.localPosition != lastPosition);
		lastPosition = transform.localPosition;
	}
}
