/*
 * Holds the board's road squares; per-road lights elsewhere are indexed in this order.
 */
using UnityEngine;

public class BoardInfo : MonoBehaviour {
	public RoadInfo[] roads;
}
