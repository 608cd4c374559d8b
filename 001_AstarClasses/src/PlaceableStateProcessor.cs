/*
 * Holds inspector links from a placeable to its widget controller and display.
 */
using UnityEngine;

public class PlaceableStateProcessor : MonoBehaviour {
	public PlaceableObject placeableObject;
	public WidgetControllerBase widgetControllerBase;
	public PlaceableDisplay placeableDisplay;
}
